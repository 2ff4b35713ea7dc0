/* XSStreamPlayLib.c: stand-in for XSStreamPlayLib.dll, the client library of the index server and the
 * streaming-media server, of HS DVRs, and of PTZ through the player.
 * Callers: StreamPlayEngine, StreamPlayEngine4HS, PTZControlEngine, PTZControlEngine4HS. */
#include "journal.h"

typedef void (*play_result_cb)(int32_t camera, int32_t result);
typedef void (*index_notice_cb)(int32_t user, int32_t change, int32_t limit);
typedef void (*dvr_notice_cb)(int32_t camera, int32_t err);
typedef void (*switched_cb)(int32_t user, int32_t prior, int32_t camera, void *desc);
typedef void (*stream_cb)(void *buf, int32_t size, int32_t camera);
typedef void (*draw_cb)(int32_t port, void *hdc, int32_t camera);
typedef void (*decode_cb)(int32_t port, void *buf, int32_t size, void *frame_info, int32_t camera);
typedef int32_t (*hs_user_cb)(void *user, void *pass, int32_t get_user);

#define XY_FAIL_NOTFOUND_DVRINFO (-41)
#define MAX_WINDOWS 64
#define MAX_PRESETS 256
#define MAX_DVRS 16
#define DVR_CHANNELS 4

static const uint8_t head[] = "XSHD-H264";
static const uint8_t frame[] = "XSFRAME-0001";

typedef struct { void *wnd; int32_t camera; FILE *record; } window_t;
typedef struct { int32_t channel_id; char name[50]; } hs_channel_t; /* HSChannelInfo */
typedef struct { int32_t id; void *windows[MAX_WINDOWS]; int32_t nwindows; void *playing[MAX_WINDOWS]; hs_channel_t *channels; } dvr_t;

static struct {
    int inited;
    int32_t user_id;
    play_result_cb play_result;
    index_notice_cb index_notice;
    dvr_notice_cb dvr_notice;
    switched_cb switched;
    stream_cb head_stream, body_stream;
    draw_cb draw;
    decode_cb decode;
    hs_user_cb hs_user;
    window_t windows[MAX_WINDOWS];
} S;

static stub_preset_t presets[MAX_PRESETS]; /* the player's and the DVR's: owner 0 is the index server */
static dvr_t dvrs[MAX_DVRS];
static int32_t next_dvr_id = 1;

static window_t *find_window(void *wnd)
{
    for (int i = 0; i < MAX_WINDOWS; i++)
        if (S.windows[i].camera > 0 && S.windows[i].wnd == wnd) return &S.windows[i];
    return NULL;
}

static window_t *find_camera(int32_t camera)
{
    for (int i = 0; i < MAX_WINDOWS; i++)
        if (camera > 0 && S.windows[i].camera == camera) return &S.windows[i];
    return NULL;
}

static void free_window(window_t *w)
{
    if (w->record) fclose(w->record);
    memset(w, 0, sizeof *w);
}

void nvs_selectLib(uint8_t type) { J("nvs_selectLib %d", type); }

void nvs_reSetDDrawDevice(int32_t camera) { J("nvs_reSetDDrawDevice %d", camera); }

int32_t nvs_initEnviroment(const char *address, uint16_t port, int32_t right, uint8_t type)
{
    J("nvs_initEnviroment %s %d %d %d", address ? address : "", port, right, type);
    if (empty(address)) return 0;
    S.inited = 1;
    return 1;
}

int32_t nvs_registerOnIndex(void)
{
    J("nvs_registerOnIndex");
    return S.inited;
}

void nvs_cleanEnviroment(void)
{
    J("nvs_cleanEnviroment");
    for (int i = 0; i < MAX_WINDOWS; i++) free_window(&S.windows[i]);
    memset(&S, 0, sizeof S);
}

void nvs_setRealPlayCallBack(play_result_cb f) { J("nvs_setRealPlayCallBack"); S.play_result = f; }
void nvs_setIndexNoticeCallBack(index_notice_cb f) { J("nvs_setIndexNoticeCallBack"); S.index_notice = f; }
void nvs_setDVRNoticeCallBack(dvr_notice_cb f) { J("nvs_setDVRNoticeCallBack"); S.dvr_notice = f; }
void nvs_setNoticeSwitchedCallBack(switched_cb f) { J("nvs_setNoticeSwitchedCallBack"); S.switched = f; }
void nvs_SetVedioHeadStreamCallBack(stream_cb f) { J("nvs_SetVedioHeadStreamCallBack"); S.head_stream = f; }
void nvs_SetVedioBodyStreamCallBack(stream_cb f) { J("nvs_SetVedioBodyStreamCallBack"); S.body_stream = f; }
void nvs_SetDrawFun(draw_cb f) { J("nvs_SetDrawFun"); S.draw = f; }
void nvs_setRealDecodeCallBack(decode_cb f) { J("nvs_setRealDecodeCallBack"); S.decode = f; }
int32_t nvs_SetHsCallBack(hs_user_cb f) { J("nvs_SetHsCallBack"); S.hs_user = f; return 1; }

int32_t nvs_playVideo2(int32_t camera, void *wnd, int32_t use_decode, int32_t external)
{
    J("nvs_playVideo2 %d %ld %d %d", camera, (long)(intptr_t)wnd, use_decode, external);
    if (camera <= 0) {
        if (S.dvr_notice) S.dvr_notice(camera, XY_FAIL_NOTFOUND_DVRINFO);
        return XY_FAIL_NOTFOUND_DVRINFO;
    }
    window_t *w = find_window(wnd);
    if (w && w->camera != camera) {
        int32_t prior = w->camera;
        free_window(w);
        if (S.switched) S.switched(S.user_id, prior, camera, (void *)"window switched to another camera");
        w = NULL;
    }
    if (!w) {
        for (int i = 0; i < MAX_WINDOWS && !w; i++)
            if (S.windows[i].camera == 0) w = &S.windows[i];
        if (!w) return -2; /* XY_REQ_USED_WINDOW: no window left */
        w->wnd = wnd;
        w->camera = camera;
    }
    int32_t port = (int32_t)(w - S.windows) + 1;
    if (S.play_result) S.play_result(camera, 0);
    if (S.head_stream) S.head_stream((void *)head, sizeof head, camera);
    if (S.body_stream) S.body_stream((void *)frame, sizeof frame, camera);
    if (S.draw) S.draw(port, NULL, camera);
    if (use_decode && S.decode) {
        int32_t info[5] = { 2, 2, 0, 0, 25 }; /* FRAME_INFO_D: width, height, stamp, type, rate */
        uint8_t pixels[12] = { 0 };
        S.decode(port, pixels, sizeof pixels, info, camera);
    }
    return 0;
}

int32_t nvs_stopPlayVideo(void *wnd, int32_t card, int32_t camera)
{
    J("nvs_stopPlayVideo %ld %d %d", (long)(intptr_t)wnd, card, camera);
    window_t *w = find_window(wnd);
    if (!w || w->camera != camera) return 0;
    free_window(w);
    return 1;
}

void nvs_stopAll(void)
{
    J("nvs_stopAll");
    for (int i = 0; i < MAX_WINDOWS; i++) free_window(&S.windows[i]);
}

int32_t nvs_capturePictureEx(int32_t camera, const char *file)
{
    J("nvs_capturePictureEx %d %s", camera, file ? file : "");
    return find_camera(camera) ? write_blank_bmp(file) : 0;
}

int32_t nvs_startRecord(int32_t camera, const char *file)
{
    J("nvs_startRecord %d %s", camera, file ? file : "");
    window_t *w = find_camera(camera);
    if (!w || empty(file)) return -1;
    if (w->record) fclose(w->record);
    w->record = fopen(file, "wb");
    if (!w->record) return -1;
    /* the stream header, then the frame the camera streams */
    fwrite(head, 1, sizeof head, w->record);
    fwrite(frame, 1, sizeof frame, w->record);
    return 0;
}

int32_t nvs_stopRecord(int32_t camera)
{
    J("nvs_stopRecord %d", camera);
    window_t *w = find_camera(camera);
    if (!w || !w->record) return -1;
    fclose(w->record);
    w->record = NULL;
    return 0;
}

/* The SDK hands over its buffer by reference (a pointer to the buffer's pointer). */
int32_t nvs_getCompress(int32_t camera, char *buffer)
{
    J("nvs_getCompress %d", camera);
    if (!find_camera(camera) || !buffer) return 0;
    snprintf(buffer, 64, "%s 704x576 25fps 2048kbps", (const char *)head + 5);
    return 1;
}

int32_t nvs_controlCameraSound(int32_t camera, int32_t open)
{
    J("nvs_controlCameraSound %d %d", camera, open);
    return find_camera(camera) != NULL;
}

void nvs_SetUserIDandOrgID(int32_t user, int32_t org)
{
    J("nvs_SetUserIDandOrgID %d %d", user, org);
    S.user_id = user;
    /* the index server answers with the user's change type (1: logged on) and its limit time */
    if (S.index_notice) S.index_notice(user, 1, org);
}

int32_t nvs_InitHSServer(const char *ip, int32_t port)
{
    J("nvs_InitHSServer %s %d", ip ? ip : "", port);
    char user[64] = { 0 }, pass[64] = { 0 };
    if (empty(ip) || !S.hs_user || !S.hs_user(user, pass, 1)) return 0;
    J("nvs_InitHSServer user %s", user);
    return !empty(user);
}

/* ---- HS DVR ---- */

static dvr_t *find_dvr(int32_t id)
{
    for (int i = 0; i < MAX_DVRS; i++)
        if (id > 0 && dvrs[i].id == id) return &dvrs[i];
    return NULL;
}

int32_t nvs_loginDVR(const char *ip, int32_t port, const char *user, const char *key)
{
    J("nvs_loginDVR %s %d %s", ip ? ip : "", port, user ? user : "");
    if (empty(ip) || empty(user)) return -1;
    for (int i = 0; i < MAX_DVRS; i++)
        if (dvrs[i].id == 0) {
            dvrs[i].id = next_dvr_id++;
            return dvrs[i].id;
        }
    return -1;
}

void nvs_logoutDVR(int32_t id)
{
    J("nvs_logoutDVR %d", id);
    dvr_t *d = find_dvr(id);
    if (!d) return;
    free(d->channels);
    memset(d, 0, sizeof *d);
}

int32_t nvs_setPlayWindow(int32_t id, void **windows, int32_t count)
{
    J("nvs_setPlayWindow %d %d", id, count);
    dvr_t *d = find_dvr(id);
    if (!d || count < 0) return 0;
    if (count > MAX_WINDOWS) count = MAX_WINDOWS;
    memcpy(d->windows, windows, sizeof(void *) * count);
    d->nwindows = count;
    return count;
}

static int dvr_window(dvr_t *d, void *wnd)
{
    for (int i = 0; i < d->nwindows; i++)
        if (d->windows[i] == wnd) return i;
    return -1;
}

int32_t nvs_playVideoByDVR(int32_t id, int32_t channel, void *wnd)
{
    J("nvs_playVideoByDVR %d %d %ld", id, channel, (long)(intptr_t)wnd);
    dvr_t *d = find_dvr(id);
    int i = d ? dvr_window(d, wnd) : -1;
    if (i < 0 || channel < 1 || channel > DVR_CHANNELS) return 0;
    d->playing[i] = (void *)(intptr_t)channel;
    return 1;
}

int32_t nvs_stopPlayVideoByDVR(int32_t id, void *wnd)
{
    J("nvs_stopPlayVideoByDVR %d %ld", id, (long)(intptr_t)wnd);
    dvr_t *d = find_dvr(id);
    int i = d ? dvr_window(d, wnd) : -1;
    if (i < 0 || !d->playing[i]) return 0;
    d->playing[i] = NULL;
    return 1;
}

/* Returns the address of the DVR's channel records. */
void *nvs_getCameraInfo(int32_t id, int32_t *count)
{
    J("nvs_getCameraInfo %d", id);
    dvr_t *d = find_dvr(id);
    if (!d) return NULL;
    if (!d->channels) {
        if (!(d->channels = calloc(DVR_CHANNELS, sizeof(hs_channel_t)))) return NULL;
        for (int i = 0; i < DVR_CHANNELS; i++) {
            d->channels[i].channel_id = i + 1;
            snprintf(d->channels[i].name, sizeof d->channels[i].name, "DVR%d Camera %d", id, i + 1);
        }
    }
    *count = DVR_CHANNELS;
    return d->channels;
}

/* ---- PTZ ---- */

int32_t nvs_controlCameraSpeed(int32_t camera, int32_t cmd, int32_t stop, int32_t speed)
{
    J("nvs_controlCameraSpeed %d %d %d %d", camera, cmd, stop, speed);
    return camera > 0;
}

int32_t nvs_TransPTZ(int32_t camera, int32_t cmd, int32_t index)
{
    J("nvs_TransPTZ %d %d %d", camera, cmd, index);
    return camera > 0 && preset_op(presets, MAX_PRESETS, 0, camera, cmd, index);
}

int32_t nvs_serialSend(int32_t camera, const uint8_t *cmd1, int32_t len1, const uint8_t *cmd2, int32_t len2)
{
    char hex[512] = { 0 };
    for (int i = 0; i < len1 && cmd1 && i < 200; i++) sprintf(hex + 2 * i, "%02x", cmd1[i]);
    J("nvs_serialSend %d %s %d", camera, hex, len2);
    return camera > 0 && len1 > 0;
}

int32_t nvs_controlCameraSpeedByDVR(int32_t id, int32_t camera, int32_t cmd, int32_t enable, int32_t speed, int32_t index)
{
    J("nvs_controlCameraSpeedByDVR %d %d %d %d %d %d", id, camera, cmd, enable, speed, index);
    return find_dvr(id) != NULL;
}

int32_t nvs_presetPTZByDVR(int32_t id, int32_t camera, int32_t cmd, int32_t index)
{
    J("nvs_presetPTZByDVR %d %d %d %d", id, camera, cmd, index);
    return find_dvr(id) && preset_op(presets, MAX_PRESETS, id, camera, cmd, index);
}
