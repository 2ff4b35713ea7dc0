/* NVSSDKEngine.c: stand-in for NVSSDKEngine.dll, the SDK of a DVR reached directly.
 * Callers: SDKEngine, through StreamPlayEngineDirectConnect, PTZControlEngineDirectConnect and
 * PTZControlEngine3.IsMatrixPatrolQuery. */
#include "journal.h"

typedef void (*real_data_cb)(int64_t identify, int32_t type, void *buffer, uint32_t size, void *user);

#define MAX_ITEMS 64
#define FRAMES 3

typedef struct { int64_t id; real_data_cb cb; void *user; } connection_t;
typedef struct { int64_t id, source; uint64_t received; int32_t frames; FILE *record; } player_t;

static connection_t connections[MAX_ITEMS];
static player_t players[MAX_ITEMS];
static stub_preset_t presets[MAX_ITEMS];
static int64_t next_id = 1;
static int64_t delivering; /* the connection whose stream is being delivered */

static const uint8_t head[] = "NVSHD-H264";
static const uint8_t frame[] = "NVSFRAME";

static connection_t *find_connection(int64_t id)
{
    for (int i = 0; i < MAX_ITEMS; i++)
        if (id > 0 && connections[i].id == id) return &connections[i];
    return NULL;
}

static player_t *find_player(int64_t id)
{
    for (int i = 0; i < MAX_ITEMS; i++)
        if (id > 0 && players[i].id == id) return &players[i];
    return NULL;
}

int64_t connectDVR(const char *ip, int32_t port, const char *user, const char *pwd, int32_t channel, const char *type, int32_t *res)
{
    J("connectDVR %s %d %s %d %s", ip ? ip : "", port, user ? user : "", channel, type ? type : "");
    if (res) *res = -1;
    if (empty(ip) || empty(user)) return 0;
    for (int i = 0; i < MAX_ITEMS; i++)
        if (connections[i].id == 0) {
            connections[i].id = next_id++;
            if (res) *res = 0;
            return connections[i].id;
        }
    return 0;
}

void disconnectDVR(int64_t id)
{
    J("disconnectDVR %ld", (long)id);
    connection_t *c = find_connection(id);
    if (c) memset(c, 0, sizeof *c);
}

/* The stream: a header (data type 1), then frames (data type 2), through the callback on this thread. */
static void deliver(connection_t *c, int with_head)
{
    int64_t outer = delivering;
    delivering = c->id;
    if (with_head) c->cb(c->id, 1, (void *)head, sizeof head, c->user);
    for (int i = 0; i < FRAMES && c->cb; i++) {
        uint8_t buf[sizeof frame + 1];
        memcpy(buf, frame, sizeof frame);
        buf[sizeof frame - 1] = (uint8_t)('1' + i);
        buf[sizeof frame] = '\n';
        c->cb(c->id, 2, buf, sizeof buf, c->user);
    }
    delivering = outer;
}

int32_t captureStream(int64_t id, real_data_cb cb, void *user, int32_t video_type)
{
    J("captureStream %ld %d", (long)id, video_type);
    connection_t *c = find_connection(id);
    if (!c || !cb) return 0;
    c->cb = cb;
    c->user = user;
    deliver(c, 1);
    return 1;
}

int32_t stopCaptureStream(int64_t id)
{
    J("stopCaptureStream %ld", (long)id);
    connection_t *c = find_connection(id);
    if (!c) return 0;
    c->cb = NULL;
    return 1;
}

int64_t initialPlayer(const char *type, int32_t port, int32_t decode, void *buffer, uint32_t size, int32_t stream_type)
{
    J("initialPlayer %s %d %d %u %d", type ? type : "", port, decode, size, stream_type);
    if (!buffer || size == 0) return 0;
    for (int i = 0; i < MAX_ITEMS; i++)
        if (players[i].id == 0) {
            players[i].id = next_id++;
            players[i].source = delivering;
            return players[i].id;
        }
    return 0;
}

int32_t startPlayer2(int64_t id, void *wnd, void *draw_cb, void *user)
{
    J("startPlayer2 %ld %ld", (long)id, (long)(intptr_t)wnd);
    return find_player(id) != NULL;
}

int32_t stopPlayer(int64_t id)
{
    J("stopPlayer %ld", (long)id);
    player_t *p = find_player(id);
    if (!p) return 0;
    if (p->record) fclose(p->record);
    memset(p, 0, sizeof *p);
    return 1;
}

int32_t addData(int64_t id, void *buffer, uint32_t size)
{
    J("addData %ld %u", (long)id, size);
    player_t *p = find_player(id);
    if (!p || !buffer) return 0;
    p->received += size;
    p->frames++;
    if (p->record) fwrite(buffer, 1, size, p->record);
    return 1;
}

int32_t capturePictureEx(int64_t id, const char *path)
{
    J("capturePictureEx %ld %s", (long)id, path ? path : "");
    player_t *p = find_player(id);
    return p && p->frames > 0 && write_blank_bmp(path);
}

int32_t startRecord(int64_t id, const char *file)
{
    J("startRecord %ld %s", (long)id, file ? file : "");
    player_t *p = find_player(id);
    if (!p || empty(file)) return 0;
    if (p->record) fclose(p->record);
    if (!(p->record = fopen(file, "wb"))) return 0;
    /* a recording starts on a fresh key frame: the stream that feeds the player sends its frames again */
    connection_t *c = find_connection(p->source);
    if (c && c->cb) deliver(c, 0);
    return 1;
}

int32_t stopRecord(int64_t id)
{
    J("stopRecord %ld", (long)id);
    player_t *p = find_player(id);
    if (!p || !p->record) return 0;
    fclose(p->record);
    p->record = NULL;
    return 1;
}

/* ---- PTZ ---- */

int32_t controlPTZSpeedWithChannel(int64_t id, int32_t cmd, int32_t enable, int32_t speed, int32_t channel)
{
    J("controlPTZSpeedWithChannel %ld %d %d %d %d", (long)id, cmd, enable, speed, channel);
    return find_connection(id) != NULL;
}

int32_t presetPTZWithChannel(int64_t id, int32_t cmd, int32_t index, int32_t channel)
{
    J("presetPTZWithChannel %ld %d %d %d", (long)id, cmd, index, channel);
    if (!find_connection(id)) return 0;
    return preset_op(presets, MAX_ITEMS, id, channel, cmd, index);
}

void setCurrentCameraCode(int64_t id, const char *code)
{
    J("setCurrentCameraCode %ld %s", (long)id, code ? code : "");
}
