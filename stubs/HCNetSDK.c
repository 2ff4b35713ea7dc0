/* HCNetSDK.c: stand-in for PlugIn\HKPlugin\HCNetSDK.dll, the SDK of an AR camera that is configured over
 * ISAPI. Caller: HKProxy, through HKSDK. */
#include "journal.h"

#define NET_DVR_PARAMETER_ERROR 17
#define NET_DVR_NOSUPPORT 23
#define NET_DVR_USERNOTEXIST 47
#define NET_DVR_GET_SMARTTRACKCFG 0xCDD
#define NET_DVR_SET_SMARTTRACKCFG 0xCDE
#define NET_DVR_COMPASS_NORTH_CTRL 0xE7B
#define MAX_USERS 16
#define MAX_MARKERS 64
#define OVERLAY "/ISAPI/System/Video/inputs/channels/1/viewshedOverlay"
#define ROAD_INFO "/ISAPI/System/Video/inputs/channels/1/roadInfo/1/overlays"

typedef struct { uint8_t sSerialNumber[48]; } NET_DVR_DEVICEINFO_V30;
typedef struct {
    uint32_t dwSize; void *lpRequestUrl; uint32_t dwRequestUrlLen; void *lpInBuffer; uint32_t dwInBufferSize;
    uint32_t dwRecvTimeOut; uint8_t byForceEncrpt, byNumOfMultiPart, byRes[30];
} NET_DVR_XML_CONFIG_INPUT;
typedef struct { uint32_t dwSize; void *lpOutBuffer; uint32_t dwOutBufferSize, dwReturnedXMLSize; void *lpStatusBuffer; uint32_t dwStatusSize; } NET_DVR_XML_CONFIG_OUTPUT;
typedef struct { void *lpCondBuffer; uint32_t dwCondSize; void *lpStatusBuffer; uint32_t dwStatusSize; } NET_DVR_STD_CONTROL;
typedef struct { uint32_t dwSize, dwChannel; } NET_DVR_COMPASS_COND;
typedef struct { uint32_t dwSize; uint8_t byEnable, byRes[3]; uint32_t dwDuration; uint8_t byRes1[124]; } NET_DVR_SMARTTRACKCFG;
typedef struct { int32_t id, x, y; } marker_t;

static uint32_t last_error;
static int32_t users[MAX_USERS], next_user = 1;
static marker_t markers[MAX_MARKERS];
static int32_t next_marker = 1;
static char road_info[4096] = "<RoadInfo><displayRoadInfo>false</displayRoadInfo></RoadInfo>";
static NET_DVR_SMARTTRACKCFG smart_track = { sizeof(NET_DVR_SMARTTRACKCFG) };

static int fail(uint32_t error) { last_error = error; return 0; }

static int known(int32_t user)
{
    for (int i = 0; i < MAX_USERS; i++)
        if (user >= 1 && users[i] == user) return 1;
    return 0;
}

int32_t NET_DVR_Init(void) { J("NET_DVR_Init"); return 1; }
int32_t NET_DVR_Cleanup(void) { J("NET_DVR_Cleanup"); return 1; }
uint32_t NET_DVR_GetLastError(void) { J("NET_DVR_GetLastError %u", last_error); return last_error; }

int32_t NET_DVR_Login_V30(const char *ip, uint16_t port, const char *user, const char *pwd, NET_DVR_DEVICEINFO_V30 *info)
{
    J("NET_DVR_Login_V30 %s %d %s", ip ? ip : "", port, user ? user : "");
    if (empty(ip) || empty(user)) return fail(NET_DVR_PARAMETER_ERROR) - 1;
    for (int i = 0; i < MAX_USERS; i++)
        if (users[i] == 0) {
            users[i] = next_user++;
            if (info) snprintf((char *)info->sSerialNumber, sizeof info->sSerialNumber, "AR-CAMERA-%s", ip);
            return users[i];
        }
    return fail(NET_DVR_PARAMETER_ERROR) - 1;
}

int32_t NET_DVR_Logout_V30(int32_t user)
{
    J("NET_DVR_Logout_V30 %d", user);
    for (int i = 0; i < MAX_USERS; i++)
        if (user >= 1 && users[i] == user) { users[i] = 0; return 1; }
    return fail(NET_DVR_USERNOTEXIST);
}

/* the text of <tag>...</tag> in xml as an int, or -1 */
static int tag_int(const char *xml, const char *tag)
{
    char open[64];
    snprintf(open, sizeof open, "<%s>", tag);
    const char *p = strstr(xml, open);
    return p ? atoi(p + strlen(open)) : -1;
}

static marker_t *find_marker(int32_t id)
{
    for (int i = 0; i < MAX_MARKERS; i++)
        if (id > 0 && markers[i].id == id) return &markers[i];
    return NULL;
}

static int marker_xml(const marker_t *m, char *out, size_t size)
{
    snprintf(out, size, "<ViewshedOverlay><VOID>%d</VOID><Coordinates><positionX>%d</positionX><positionY>%d</positionY></Coordinates></ViewshedOverlay>",
             m->id, m->x, m->y);
    return 1;
}

static const char *status_ok = "<ResponseStatus><statusCode>1</statusCode><statusString>OK</statusString></ResponseStatus>";

/* Answers "<METHOD> <url>" with its XML into out; 0 when the request is refused. */
static int serve(const char *method, const char *url, const char *body, char *out, size_t size)
{
    const char *query = strstr(url, "?VOID=");
    size_t path_len = query ? (size_t)(query - url) : strlen(url);
    int void_id = query ? atoi(query + 6) : 0;
    int is_overlay = path_len == strlen(OVERLAY) && strncmp(url, OVERLAY, path_len) == 0;
    marker_t *m;

    if (is_overlay && !query && strcmp(method, "POST") == 0) {
        int x = tag_int(body, "positionX"), y = tag_int(body, "positionY");
        m = NULL;
        for (int i = 0; i < MAX_MARKERS && !m; i++)
            if (markers[i].id == 0) m = &markers[i];
        if (x < 0 || y < 0 || !m) return fail(NET_DVR_PARAMETER_ERROR);
        *m = (marker_t){ next_marker++, x, y };
        return marker_xml(m, out, size);
    }
    if (is_overlay && query && strcmp(method, "GET") == 0) {
        if (!(m = find_marker(void_id))) return fail(NET_DVR_PARAMETER_ERROR);
        return marker_xml(m, out, size);
    }
    if (is_overlay && strcmp(method, "DELETE") == 0) {
        if (query) {
            if (!(m = find_marker(void_id))) return fail(NET_DVR_PARAMETER_ERROR);
            memset(m, 0, sizeof *m);
        } else {
            memset(markers, 0, sizeof markers);
        }
        snprintf(out, size, "%s", status_ok);
        return 1;
    }
    if (strcmp(url, OVERLAY "/capabilities") == 0 && strcmp(method, "GET") == 0) {
        snprintf(out, size, "<ViewshedOverlayCap><positionX min=\"0\" max=\"255\"/><positionY min=\"0\" max=\"255\"/><maxNum>%d</maxNum></ViewshedOverlayCap>", MAX_MARKERS);
        return 1;
    }
    if (strcmp(url, ROAD_INFO) == 0 && strcmp(method, "PUT") == 0) {
        if (!strstr(body, "<displayRoadInfo>")) return fail(NET_DVR_PARAMETER_ERROR);
        snprintf(road_info, sizeof road_info, "%s", body);
        snprintf(out, size, "%s", status_ok);
        return 1;
    }
    if (strcmp(url, ROAD_INFO) == 0 && strcmp(method, "GET") == 0) {
        snprintf(out, size, "%s", road_info);
        return 1;
    }
    return fail(NET_DVR_NOSUPPORT);
}

int32_t NET_DVR_STDXMLConfig(int32_t user, NET_DVR_XML_CONFIG_INPUT *in, NET_DVR_XML_CONFIG_OUTPUT *out)
{
    char request[1024] = { 0 }, body[4096] = { 0 }, method[16] = { 0 };
    if (in && in->lpRequestUrl) memcpy(request, in->lpRequestUrl, in->dwRequestUrlLen < sizeof request ? in->dwRequestUrlLen : sizeof request - 1);
    if (in && in->lpInBuffer) memcpy(body, in->lpInBuffer, in->dwInBufferSize < sizeof body ? in->dwInBufferSize : sizeof body - 1);
    J("NET_DVR_STDXMLConfig %d %s", user, request);
    if (!known(user)) return fail(NET_DVR_USERNOTEXIST);
    if (!out || !out->lpOutBuffer || out->dwOutBufferSize == 0) return fail(NET_DVR_PARAMETER_ERROR);
    const char *space = strchr(request, ' ');
    if (!space || space == request || space - request >= (long)sizeof method) return fail(NET_DVR_PARAMETER_ERROR);
    memcpy(method, request, space - request);
    char *text = out->lpOutBuffer;
    text[0] = 0;
    if (!serve(method, space + 1, body, text, out->dwOutBufferSize)) return 0;
    out->dwReturnedXMLSize = (uint32_t)strlen(text);
    return 1;
}

int32_t NET_DVR_SetDVRConfig(int32_t user, uint32_t command, int32_t channel, void *in, uint32_t size)
{
    J("NET_DVR_SetDVRConfig %d %u %d %u", user, command, channel, size);
    if (!known(user)) return fail(NET_DVR_USERNOTEXIST);
    if (command != NET_DVR_SET_SMARTTRACKCFG) return fail(NET_DVR_NOSUPPORT);
    NET_DVR_SMARTTRACKCFG *cfg = in;
    if (!cfg || size != sizeof *cfg || cfg->dwSize != sizeof *cfg) return fail(NET_DVR_PARAMETER_ERROR);
    smart_track = *cfg;
    J("smart track %d %u", cfg->byEnable, cfg->dwDuration);
    return 1;
}

int32_t NET_DVR_GetDVRConfig(int32_t user, uint32_t command, int32_t channel, void *out, uint32_t size, uint32_t *returned)
{
    J("NET_DVR_GetDVRConfig %d %u %d %u", user, command, channel, size);
    if (!known(user)) return fail(NET_DVR_USERNOTEXIST);
    if (command != NET_DVR_GET_SMARTTRACKCFG) return fail(NET_DVR_NOSUPPORT);
    NET_DVR_SMARTTRACKCFG *cfg = out;
    if (!cfg || size != sizeof *cfg || cfg->dwSize != sizeof *cfg) return fail(NET_DVR_PARAMETER_ERROR);
    *cfg = smart_track;
    if (returned) *returned = sizeof *cfg;
    return 1;
}

int32_t NET_DVR_STDControl(int32_t user, uint32_t command, NET_DVR_STD_CONTROL *control)
{
    J("NET_DVR_STDControl %d %u", user, command);
    if (!known(user)) return fail(NET_DVR_USERNOTEXIST);
    if (command != NET_DVR_COMPASS_NORTH_CTRL) return fail(NET_DVR_NOSUPPORT);
    NET_DVR_COMPASS_COND *cond = control ? control->lpCondBuffer : NULL;
    if (!cond || control->dwCondSize != sizeof *cond || cond->dwSize != sizeof *cond) return fail(NET_DVR_PARAMETER_ERROR);
    J("north channel %u", cond->dwChannel);
    return 1;
}
