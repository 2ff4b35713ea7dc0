/* XSUnitePlayLibd.c: stand-in for XSUnitePlayLibd.dll, the client library of the SIP (GB28181-style) video
 * platform. Callers: StreamPlayEngine3, PTZControlEngine3.
 * Every answer goes through the message callback given to nvs_stdVideoinit, with its user pointer. */
#define _GNU_SOURCE
#include "journal.h"
#include <time.h>

/* the values of DorriRo.Model.SDK.NVS_SIP_Message_Type */
enum {
    SIP_MESSAGE_ERROR = 0, SIP_PARAM_REGISTERINFO = 2, SIP_PARAM_DECODERSTATUS = 34, SIP_PARAM_RECORDINFO = 35,
    SIP_PARAM_PRESETQUERY = 36, SIP_PARAM_CRUISEQUERY = 37, SIP_PARAM_ISLOCKQUERY = 38, SIP_PARAM_ISCRUISEQUERY = 39,
    SIP_MESSAGE_BYE = 40, SIP_MESSAGE_INVITE = 41, SIP_MESSAGE_PLAN = 42,
};

typedef struct {
    char sUri[50], sDeviceID[21], sIPAdderss[16];
    int32_t nPort, nSSRC, nPlayType, nPlayMode, nRegisterWay, nStatusCode;
    char sRemark[80];
    int32_t nSessionID;
} X_MSGINFO;
typedef struct {
    char szDeviceID[21];
    int32_t nType;
    char szFileName[256], szStartTime[20], szEndTime[20];
    int32_t nSize, nSeqNum;
} X_RECORDINFO;
typedef struct {
    char szDeviceID[21], szUserID[21], szFileName[256];
    int32_t nTime, nPriority;
    char szPtzCmd[21];
    int32_t nValue, nIdleTime;
} X_LOCKINFO;
typedef struct { char szDeviceID[21], szCruisePoint[1024]; int32_t nCruiseGroup; char szCruiseName[128]; int32_t nTotal, nPresent; } X_CRUISEGROUP_INFO;
typedef struct { char szMonitroID[21], szCameraID[21]; } X_MONITORSTATUS;
typedef struct { X_MONITORSTATUS szMonitorStatus[16]; } X_DECODERSTATUS;
#pragma pack(push, 1)
typedef struct { char szDeviceID[21], szPoseName[1024]; int32_t nPoseIndex, nTotal, nPresent; } X_PRESETINFO;
typedef struct { char szEnable[21], szMatrixPlan[128], szCameraGroup[128]; int32_t nPatrolTime; } X_MATRIXPATROL;
#pragma pack(pop)

typedef void (*msg_cb)(int32_t type, void *data, int32_t len, void *user);

#define MAX_ITEMS 64
#define MAX_POINTS 32
typedef struct { char camera[21]; int32_t index; char name[64]; } preset_t;
typedef struct { char camera[21]; int32_t group, points[MAX_POINTS], npoints, speed, time, running; char name[128]; } cruise_t;
typedef struct { char camera[21]; FILE *record; } playing_t;
typedef struct { char camera[21]; int32_t priority, locked, watch_preset, idle_time; } camera_t;
typedef struct { int32_t identify; char plan[128], group[128]; int32_t time; } patrol_t;

static msg_cb callback;
static void *callback_user;
static int32_t identifies[MAX_ITEMS], next_identify = 1;
static preset_t presets[MAX_ITEMS];
static cruise_t cruises[MAX_ITEMS];
static playing_t playing[MAX_ITEMS];
static camera_t cameras[MAX_ITEMS];
static patrol_t patrols[MAX_ITEMS];

static const uint8_t head[] = "SIPHD-PS";
static const uint8_t frame[] = "SIPFRAME-0001";

static void answer(int32_t type, void *data, int32_t len)
{
    if (callback) callback(type, data, len, callback_user);
}

static void answer_error(const char *device, int32_t status, const char *remark)
{
    X_MSGINFO m = { 0 };
    snprintf(m.sDeviceID, sizeof m.sDeviceID, "%s", device ? device : "");
    snprintf(m.sRemark, sizeof m.sRemark, "%s", remark);
    m.nStatusCode = status;
    J("error %d %s", status, remark);
    answer(SIP_MESSAGE_ERROR, &m, sizeof m);
}

static int known(int32_t identify)
{
    for (int i = 0; i < MAX_ITEMS; i++)
        if (identify > 0 && identifies[i] == identify) return 1;
    return 0;
}

/* the entry for a camera in a table of records that start with its code; add makes one when missing */
#define FIND(table, code, add) find_entry((char *)(table), sizeof((table)[0]), (code), (add))
static void *find_entry(char *table, size_t size, const char *code, int add)
{
    if (empty(code)) return NULL;
    for (int i = 0; i < MAX_ITEMS; i++)
        if (strcmp(table + i * size, code) == 0) return table + i * size;
    if (!add) return NULL;
    for (int i = 0; i < MAX_ITEMS; i++)
        if (table[i * size] == 0) {
            snprintf(table + i * size, 21, "%s", code);
            return table + i * size;
        }
    return NULL;
}

void nvs_selectLib(uint8_t type) { J("nvs_selectLib %d", type); }

int32_t nvs_stdVideoinit(msg_cb cb, void *user)
{
    J("nvs_stdVideoinit");
    callback = cb;
    callback_user = user;
    return 1;
}

int32_t nvs_connectDVR(const char *ip, int32_t port, const char *user, const char *pwd, int32_t channel, const char *type)
{
    J("nvs_connectDVR %s %d %s %d %s", ip ? ip : "", port, user ? user : "", channel, type ? type : "");
    if (empty(ip) || empty(user)) return 0;
    for (int i = 0; i < MAX_ITEMS; i++)
        if (identifies[i] == 0) {
            identifies[i] = next_identify++;
            X_MSGINFO m = { 0 };
            snprintf(m.sDeviceID, sizeof m.sDeviceID, "%s", user);
            snprintf(m.sIPAdderss, sizeof m.sIPAdderss, "%s", ip);
            m.nPort = port;
            m.nStatusCode = 200;
            answer(SIP_PARAM_REGISTERINFO, &m, sizeof m);
            return identifies[i];
        }
    return 0;
}

void nvs_disconnectDVR(int32_t identify)
{
    J("nvs_disconnectDVR %d", identify);
    for (int i = 0; i < MAX_ITEMS; i++)
        if (identify > 0 && identifies[i] == identify) identifies[i] = 0;
}

int32_t nvs_playStdVideo(const char *camera, void *wnd, const char *ip, int32_t port, const char *user, const char *pwd,
                         const char *type, void *stream_cb, void *stream_user)
{
    J("nvs_playStdVideo %s %ld %s %d %s %s", camera ? camera : "", (long)(intptr_t)wnd, ip ? ip : "", port,
      user ? user : "", type ? type : "");
    playing_t *p = FIND(playing, camera, 1);
    if (!p) return -1;
    X_MSGINFO m = { 0 };
    snprintf(m.sDeviceID, sizeof m.sDeviceID, "%s", camera);
    snprintf(m.sIPAdderss, sizeof m.sIPAdderss, "%s", ip ? ip : "");
    m.nPort = port;
    m.nStatusCode = 200;
    answer(SIP_MESSAGE_INVITE, &m, sizeof m);
    return 0;
}

int32_t nvs_stopStdVideo(const char *camera, void *wnd)
{
    J("nvs_stopStdVideo %s %ld", camera ? camera : "", (long)(intptr_t)wnd);
    playing_t *p = FIND(playing, camera, 0);
    if (!p) return -1;
    if (p->record) fclose(p->record);
    memset(p, 0, sizeof *p);
    X_MSGINFO m = { 0 };
    snprintf(m.sDeviceID, sizeof m.sDeviceID, "%s", camera);
    m.nStatusCode = 200;
    answer(SIP_MESSAGE_BYE, &m, sizeof m);
    return 0;
}

int32_t nvs_capturePictureByCode(const char *camera, const char *path)
{
    J("nvs_capturePictureByCode %s %s", camera ? camera : "", path ? path : "");
    return FIND(playing, camera, 0) && write_blank_bmp(path);
}

int32_t nvs_startRecordByCode(const char *camera, int32_t identify, const char *file)
{
    J("nvs_startRecordByCode %s %d %s", camera ? camera : "", identify, file ? file : "");
    playing_t *p = FIND(playing, camera, 0);
    if (!p || empty(file)) return 0;
    if (p->record) fclose(p->record);
    p->record = fopen(file, "wb");
    if (!p->record) return 0;
    fwrite(head, 1, sizeof head, p->record);
    fwrite(frame, 1, sizeof frame, p->record);
    return 1;
}

int32_t nvs_stopRecordByCode(const char *camera, int32_t identify)
{
    J("nvs_stopRecordByCode %s %d", camera ? camera : "", identify);
    playing_t *p = FIND(playing, camera, 0);
    if (!p || !p->record) return 0;
    fclose(p->record);
    p->record = NULL;
    return 1;
}

static int parse_time(const char *s, time_t *t)
{
    struct tm tm = { 0 };
    const char *end = s ? strptime(s, "%Y-%m-%d %H:%M:%S", &tm) : NULL;
    if (!end || *end) return 0;
    *t = timegm(&tm);
    return 1;
}

int32_t nvs_getRecordFileBySource(const char *camera, uint32_t identify, int32_t type, const char *start, const char *end, int32_t source)
{
    J("nvs_getRecordFileBySource %s %u %d %s %s %d", camera ? camera : "", identify, type, start ? start : "", end ? end : "", source);
    time_t from, to;
    if (!known(identify)) { answer_error(camera, 404, "unknown identify"); return 0; }
    if (!parse_time(start, &from) || !parse_time(end, &to) || to < from) {
        answer_error(camera, 400, "end time before start time");
        return 1;
    }
    int n = (int)((to - from) / 3600);
    X_RECORDINFO *records = calloc(n > 0 ? n : 1, sizeof *records);
    for (int i = 0; i < n; i++) {
        time_t t = from + 3600 * i, u = t + 3600;
        X_RECORDINFO *r = &records[i];
        snprintf(r->szDeviceID, sizeof r->szDeviceID, "%s", camera ? camera : "");
        r->nType = type;
        strftime(r->szStartTime, sizeof r->szStartTime, "%Y-%m-%d %H:%M:%S", gmtime(&t));
        strftime(r->szEndTime, sizeof r->szEndTime, "%Y-%m-%d %H:%M:%S", gmtime(&u));
        char stamp[16];
        strftime(stamp, sizeof stamp, "%Y%m%d%H", gmtime(&t));
        snprintf(r->szFileName, sizeof r->szFileName, "%s_%s.ps", r->szDeviceID, stamp);
        r->nSize = 3600 * 256;
        r->nSeqNum = i + 1;
    }
    answer(SIP_PARAM_RECORDINFO, records, n);
    free(records);
    return 1;
}

/* ---- PTZ ---- */

int32_t nvs_controlPTZSpeedWithChannel(const char *camera, int32_t identify, int32_t cmd, int32_t enable, int32_t speed, int32_t channel)
{
    J("nvs_controlPTZSpeedWithChannel %s %d %d %d %d %d", camera ? camera : "", identify, cmd, enable, speed, channel);
    if (!known(identify) || empty(camera)) return 0;
    if (cmd == 0 && enable) /* the general stop also ends a running cruise */
        for (int i = 0; i < MAX_ITEMS; i++)
            if (strcmp(cruises[i].camera, camera) == 0) cruises[i].running = 0;
    return 1;
}

static preset_t *find_preset(const char *camera, int32_t index, int add)
{
    for (int i = 0; i < MAX_ITEMS; i++)
        if (presets[i].camera[0] && strcmp(presets[i].camera, camera) == 0 && presets[i].index == index) return &presets[i];
    if (add)
        for (int i = 0; i < MAX_ITEMS; i++)
            if (!presets[i].camera[0]) {
                snprintf(presets[i].camera, sizeof presets[i].camera, "%s", camera);
                presets[i].index = index;
                return &presets[i];
            }
    return NULL;
}

static cruise_t *find_cruise(const char *camera, int32_t group, int add)
{
    for (int i = 0; i < MAX_ITEMS; i++)
        if (cruises[i].camera[0] && strcmp(cruises[i].camera, camera) == 0 && cruises[i].group == group) return &cruises[i];
    if (add)
        for (int i = 0; i < MAX_ITEMS; i++)
            if (!cruises[i].camera[0]) {
                snprintf(cruises[i].camera, sizeof cruises[i].camera, "%s", camera);
                cruises[i].group = group;
                return &cruises[i];
            }
    return NULL;
}

/* 1 set, 2 delete, 3 go to a preset; 4 add a preset to a cruise group, 5 remove it, 6 speed, 7 time, 8 go */
static int preset_cmd(const char *camera, int32_t identify, int32_t cmd, int32_t index, int32_t channel, const char *name)
{
    if (!known(identify) || empty(camera)) return 0;
    preset_t *p;
    cruise_t *c;
    switch (cmd) {
    case 1:
        if (!(p = find_preset(camera, index, 1))) return 0;
        snprintf(p->name, sizeof p->name, "%s", name ? name : "");
        return 1;
    case 2:
        if (!(p = find_preset(camera, index, 0))) return 0;
        memset(p, 0, sizeof *p);
        return 1;
    case 3:
        return find_preset(camera, index, 0) != NULL;
    case 4:
        if (!find_preset(camera, index, 0) || !(c = find_cruise(camera, channel, 1)) || c->npoints == MAX_POINTS) return 0;
        c->points[c->npoints++] = index;
        if (name) snprintf(c->name, sizeof c->name, "%s", name);
        return 1;
    case 5:
        if (!(c = find_cruise(camera, channel, 0))) return 0;
        for (int i = 0; i < c->npoints; i++)
            if (c->points[i] == index) {
                memmove(&c->points[i], &c->points[i + 1], sizeof(int32_t) * (--c->npoints - i));
                if (c->npoints == 0) memset(c, 0, sizeof *c);
                return 1;
            }
        return 0;
    case 6:
    case 7:
        if (!(c = find_cruise(camera, channel, 0))) return 0;
        *(cmd == 6 ? &c->speed : &c->time) = index;
        return 1;
    case 8:
        if (!(c = find_cruise(camera, channel, 0))) return 0;
        c->running = 1;
        return 1;
    }
    return 0;
}

int32_t nvs_presetPTZWithChannel(const char *camera, int32_t identify, int32_t cmd, int32_t index, int32_t channel)
{
    J("nvs_presetPTZWithChannel %s %d %d %d %d", camera ? camera : "", identify, cmd, index, channel);
    return preset_cmd(camera, identify, cmd, index, channel, NULL);
}

int32_t nvs_presetPTZWithName(const char *camera, int32_t identify, int32_t cmd, int32_t index, int32_t channel, const char *name)
{
    J("nvs_presetPTZWithName %s %d %d %d %d %s", camera ? camera : "", identify, cmd, index, channel, name ? name : "");
    return preset_cmd(camera, identify, cmd, index, channel, name ? name : "");
}

static void cruise_info(const char *camera, cruise_t *c, X_CRUISEGROUP_INFO *info)
{
    memset(info, 0, sizeof *info);
    snprintf(info->szDeviceID, sizeof info->szDeviceID, "%s", camera);
    for (int i = 0; i < MAX_ITEMS; i++)
        if (strcmp(cruises[i].camera, camera) == 0) info->nTotal++;
    if (!c) return;
    size_t n = 0;
    for (int i = 0; i < c->npoints; i++)
        n += snprintf(info->szCruisePoint + n, sizeof info->szCruisePoint - n, i ? ",%d" : "%d", c->points[i]);
    snprintf(info->szCruisePoint + n, sizeof info->szCruisePoint - n, " speed=%d time=%d", c->speed, c->time);
    info->nCruiseGroup = c->group;
    snprintf(info->szCruiseName, sizeof info->szCruiseName, "%s", c->name);
    info->nPresent = c->running;
}

static patrol_t *find_patrol(int32_t identify, const char *plan)
{
    for (int i = 0; i < MAX_ITEMS; i++)
        if (patrols[i].identify == identify && identify > 0 && strcmp(patrols[i].plan, plan) == 0) return &patrols[i];
    return NULL;
}

int32_t nvs_setDVRConfig(const char *camera, int32_t identify, int32_t command, int32_t channel, void *buffer, int32_t size)
{
    J("nvs_setDVRConfig %s %d %d %d %d", camera ? camera : "", identify, command, channel, size);
    if (!known(identify)) { answer_error(camera, 404, "unknown identify"); return 0; }
    camera_t *cam = FIND(cameras, camera, 1);
    X_LOCKINFO *lock = buffer;
    switch (command) {
    case 30: /* lock */
    case 31: /* unlock */
        if (!cam || !lock || size < (int32_t)sizeof *lock) return 0;
        if (cam->locked && cam->priority > lock->nPriority) {
            answer_error(camera, 401, "locked by a user of higher priority");
            return 0;
        }
        cam->locked = command == 30;
        cam->priority = cam->locked ? lock->nPriority : 0;
        J("lock %s %d %d", camera, cam->locked, cam->priority);
        return 1;
    case 33: /* watch: go to the preset after the idle time */
        if (!cam || !lock || size < (int32_t)sizeof *lock) return 0;
        cam->watch_preset = lock->nValue;
        cam->idle_time = lock->nIdleTime;
        J("watch %s %s %d %d", camera, lock->szPtzCmd, cam->watch_preset, cam->idle_time);
        return 1;
    case 41: { /* decoder status: the monitors sent */
        X_DECODERSTATUS status = { 0 };
        if (!buffer || size < (int32_t)sizeof status) return 0;
        memcpy(&status, buffer, sizeof status);
        answer(SIP_PARAM_DECODERSTATUS, &status, sizeof status);
        return 1;
    }
    case 42: { /* preset query */
        X_PRESETINFO info = { 0 };
        if (!cam) return 0;
        snprintf(info.szDeviceID, sizeof info.szDeviceID, "%s", camera);
        size_t n = 0;
        for (int i = 0; i < MAX_ITEMS; i++)
            if (strcmp(presets[i].camera, camera) == 0) {
                n += snprintf(info.szPoseName + n, sizeof info.szPoseName - n, "%s%d:%s", info.nTotal ? ";" : "",
                              presets[i].index, presets[i].name);
                info.nTotal++;
            }
        answer(SIP_PARAM_PRESETQUERY, &info, sizeof info);
        return 1;
    }
    case 43:   /* cruise query: the camera's first group */
    case 45: { /* is-cruising query: the group that runs */
        X_CRUISEGROUP_INFO info;
        cruise_t *c = NULL;
        if (!cam) return 0;
        for (int i = MAX_ITEMS - 1; i >= 0; i--)
            if (strcmp(cruises[i].camera, camera) == 0 && (command == 43 || cruises[i].running)) c = &cruises[i];
        cruise_info(camera, c, &info);
        answer(command == 43 ? SIP_PARAM_CRUISEQUERY : SIP_PARAM_ISCRUISEQUERY, &info, sizeof info);
        return 1;
    }
    case 44: { /* is-locked query, in the preset layout */
        X_PRESETINFO info = { 0 };
        if (!cam) return 0;
        snprintf(info.szDeviceID, sizeof info.szDeviceID, "%s", camera);
        info.nPresent = cam->locked;
        info.nPoseIndex = cam->priority;
        answer(SIP_PARAM_ISLOCKQUERY, &info, sizeof info);
        return 1;
    }
    case 46: { /* matrix patrol query: the plan sent */
        X_MATRIXPATROL info = { 0 };
        if (!buffer || size <= 0) return 0;
        memcpy(info.szMatrixPlan, buffer, size < 127 ? size : 127);
        patrol_t *p = find_patrol(identify, info.szMatrixPlan);
        snprintf(info.szEnable, sizeof info.szEnable, "%s", p ? "ON" : "OFF");
        if (p) {
            snprintf(info.szCameraGroup, sizeof info.szCameraGroup, "%s", p->group);
            info.nPatrolTime = p->time;
        }
        answer(SIP_MESSAGE_PLAN, &info, sizeof info);
        return 1;
    }
    }
    return 0;
}

int32_t nvs_startMatrixPatrol(int32_t identify, const char *plan, const char *group, int32_t time)
{
    J("nvs_startMatrixPatrol %d %s %s %d", identify, plan ? plan : "", group ? group : "", time);
    if (!known(identify) || empty(plan)) return 0;
    patrol_t *p = find_patrol(identify, plan);
    for (int i = 0; i < MAX_ITEMS && !p; i++)
        if (patrols[i].identify == 0) p = &patrols[i];
    if (!p) return 0;
    p->identify = identify;
    snprintf(p->plan, sizeof p->plan, "%s", plan);
    snprintf(p->group, sizeof p->group, "%s", group ? group : "");
    p->time = time;
    return 1;
}

int32_t nvs_stopMatrixPatrol(int32_t identify, const char *plan)
{
    J("nvs_stopMatrixPatrol %d %s", identify, plan ? plan : "");
    patrol_t *p = plan ? find_patrol(identify, plan) : NULL;
    if (!p) return 0;
    memset(p, 0, sizeof *p);
    return 1;
}
