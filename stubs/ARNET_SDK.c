/* ARNET_SDK.c: stand-in for Plugin\GXXPlugin\ARNET_SDK.dll, the SDK of an AR camera with labels.
 * Caller: GXXProxy, through GXXSDK. */
#include "journal.h"

#define ERR_PARAM 1
#define ERR_LOGIN 2
#define ERR_LABEL 3
#define MAX_LOGINS 16
#define MAX_LABELS 64
#define MAX_POS 20

typedef struct { uint8_t sDevIP[20]; uint16_t wDevPort; uint8_t LoginName[17], LoginPsw[17]; uint32_t eMonTranMode; uint16_t wClientUdpPort; uint8_t bUdpMakeHole; } ARNET_LOGIN_INFO;
typedef struct { uint32_t eDeviceType; } ARNET_DEVICE_INFO;
typedef struct { int32_t x, y; } AR_POS;
typedef struct { int32_t bAuto; float fLongitude, fLatitude, fAltitude; } AR_LOCATION;
typedef struct { int32_t eType, nID, nLevel; AR_POS stPos; char chContent[2048], chSubContent[2048], chLink[256], chCmdLine[256]; } AR_Lable;
typedef struct { int32_t eType, nID, nLevel; AR_POS stPos[MAX_POS]; int32_t nPosNum; char chContent[2048], chSubContent[2048], chLink[256], chCmdLine[256]; } AR_LableEx;

static int32_t last_error;
static int64_t logins[MAX_LOGINS], next_login = 1;
static AR_LableEx labels[MAX_LABELS];
static int32_t next_label = 1;
static AR_LOCATION location;

static int fail(int32_t error) { last_error = error; return 0; }

static int known(int64_t id)
{
    for (int i = 0; i < MAX_LOGINS; i++)
        if (id > 0 && logins[i] == id) return 1;
    return 0;
}

static AR_LableEx *find_label(int32_t id)
{
    for (int i = 0; i < MAX_LABELS; i++)
        if (id > 0 && labels[i].nID == id) return &labels[i];
    return NULL;
}

static int label_count(void)
{
    int n = 0;
    for (int i = 0; i < MAX_LABELS; i++) n += labels[i].nID > 0;
    return n;
}

int32_t ARNET_Init(void *param) { J("ARNET_Init"); return 1; }
int32_t ARNET_Cleanup(void) { J("ARNET_Cleanup"); return 1; }
int32_t ARNET_GetLastError(void) { J("ARNET_GetLastError %d", last_error); return last_error; }

int64_t ARNET_Login(ARNET_LOGIN_INFO info, ARNET_DEVICE_INFO *device, void *status_cb, void *status_user, void *msg_cb, void *msg_user)
{
    char ip[21] = { 0 }, name[18] = { 0 };
    memcpy(ip, info.sDevIP, sizeof info.sDevIP);
    memcpy(name, info.LoginName, sizeof info.LoginName);
    J("ARNET_Login %s %d %s %u", ip, info.wDevPort, name, info.eMonTranMode);
    if (empty(ip) || empty(name)) return fail(ERR_PARAM);
    for (int i = 0; i < MAX_LOGINS; i++)
        if (logins[i] == 0) {
            logins[i] = next_login++;
            if (device) device->eDeviceType = 1; /* GS_DEV_DVS */
            return logins[i];
        }
    return fail(ERR_PARAM);
}

int32_t ARNET_LogOut(int64_t id)
{
    J("ARNET_LogOut %ld", (long)id);
    for (int i = 0; i < MAX_LOGINS; i++)
        if (id > 0 && logins[i] == id) { logins[i] = 0; return 1; }
    return fail(ERR_LOGIN);
}

int32_t ARNET_LableEx_Add(int64_t id, AR_LableEx *label)
{
    J("ARNET_LableEx_Add %ld %d %d %d,%d %s", (long)id, label ? label->eType : -1, label ? label->nPosNum : 0,
      label ? label->stPos[0].x : 0, label ? label->stPos[0].y : 0, label ? label->chContent : "");
    if (!known(id)) return fail(ERR_LOGIN);
    if (!label || label->nPosNum < 1 || label->nPosNum > MAX_POS) return fail(ERR_PARAM);
    AR_LableEx *slot = NULL;
    for (int i = 0; i < MAX_LABELS && !slot; i++)
        if (labels[i].nID == 0) slot = &labels[i];
    if (!slot) return fail(ERR_PARAM);
    label->nID = next_label++;
    *slot = *label;
    return 1;
}

int32_t ARNET_Lable_Delete(int64_t id, int32_t label_id)
{
    J("ARNET_Lable_Delete %ld %d", (long)id, label_id);
    AR_LableEx *l = find_label(label_id);
    if (!known(id)) return fail(ERR_LOGIN);
    if (!l) return fail(ERR_LABEL);
    memset(l, 0, sizeof *l);
    return 1;
}

int32_t ARNET_Lable_Center(int64_t id, int32_t label_id)
{
    J("ARNET_Lable_Center %ld %d", (long)id, label_id);
    if (!known(id)) return fail(ERR_LOGIN);
    return find_label(label_id) ? 1 : fail(ERR_LABEL);
}

int32_t ARNET_Lable_QueryCount(int64_t id, int32_t *max, int32_t *count)
{
    J("ARNET_Lable_QueryCount %ld", (long)id);
    if (!known(id)) return fail(ERR_LOGIN);
    if (max) *max = MAX_LABELS;
    if (count) *count = label_count();
    return 1;
}

int32_t ARNET_LableEx_Query(int64_t id, AR_LableEx *out, int32_t *num)
{
    J("ARNET_LableEx_Query %ld %d", (long)id, num ? *num : 0);
    if (!known(id)) return fail(ERR_LOGIN);
    if (!num || (*num > 0 && !out)) return fail(ERR_PARAM);
    int n = 0;
    for (int i = 0; i < MAX_LABELS && n < *num; i++)
        if (labels[i].nID > 0) out[n++] = labels[i];
    *num = n;
    return 1;
}

int32_t ARNET_Lable_Query(int64_t id, AR_Lable *out, int32_t *num)
{
    J("ARNET_Lable_Query %ld %d", (long)id, num ? *num : 0);
    if (!known(id)) return fail(ERR_LOGIN);
    if (!num || (*num > 0 && !out)) return fail(ERR_PARAM);
    int n = 0;
    for (int i = 0; i < MAX_LABELS && n < *num; i++) {
        AR_LableEx *l = &labels[i];
        if (l->nID <= 0) continue;
        AR_Lable *o = &out[n++];
        o->eType = l->eType;
        o->nID = l->nID;
        o->nLevel = l->nLevel;
        o->stPos = l->stPos[0];
        memcpy(o->chContent, l->chContent, sizeof o->chContent);
        memcpy(o->chSubContent, l->chSubContent, sizeof o->chSubContent);
        memcpy(o->chLink, l->chLink, sizeof o->chLink);
        memcpy(o->chCmdLine, l->chCmdLine, sizeof o->chCmdLine);
    }
    *num = n;
    return 1;
}

int32_t ARNET_AR_SetNorth(int64_t id, int32_t automatic)
{
    J("ARNET_AR_SetNorth %ld %d", (long)id, automatic);
    return known(id) ? 1 : fail(ERR_LOGIN);
}

int32_t ARNET_AR_SetLocation(int64_t id, AR_LOCATION *loc)
{
    J("ARNET_AR_SetLocation %ld %.4f %.4f %.1f", (long)id, loc ? loc->fLongitude : 0, loc ? loc->fLatitude : 0, loc ? loc->fAltitude : 0);
    if (!known(id)) return fail(ERR_LOGIN);
    if (!loc) return fail(ERR_PARAM);
    location = *loc;
    return 1;
}

int32_t ARNET_PtzCtrl(int64_t id, int32_t action, uint8_t param1, uint8_t param2)
{
    J("ARNET_PtzCtrl %ld %d %d %d", (long)id, action, param1, param2);
    last_error = 0;
    return known(id) ? 1 : fail(ERR_LOGIN);
}
