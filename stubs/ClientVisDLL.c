/* ClientVisDLL.c: stand-in for ClientVisDLL.dll, the PTZ service of the V5 video platform
 * (../shared/STANDINS.md). Caller: PTZControlEngin4VIS. */
#include "journal.h"

#define MAX_PRESETS 256

typedef struct { int32_t UserID, Right; } VisPTZUserInfo;
typedef struct { int32_t camera, index; } preset_t;

static int connected;
static preset_t presets[MAX_PRESETS];

int32_t connectServer(const char *ip, int32_t port)
{
    J("connectServer %s %d", ip ? ip : "", port);
    connected = !empty(ip);
    return connected;
}

int32_t controlVisPTZ(int32_t camera, int32_t cmd, int32_t speed, VisPTZUserInfo user, int32_t stop)
{
    J("controlVisPTZ %d %d %d %d %d %d", camera, cmd, speed, user.UserID, user.Right, stop);
    return connected;
}

/* 1 set, 2 delete, 3 go to */
int32_t presetVisPTZ(int32_t camera, int32_t cmd, int32_t index, VisPTZUserInfo user)
{
    J("presetVisPTZ %d %d %d %d %d", camera, cmd, index, user.UserID, user.Right);
    if (!connected) return 0;
    preset_t *found = NULL, *free_slot = NULL;
    for (int i = 0; i < MAX_PRESETS; i++) {
        if (presets[i].camera == 0) { if (!free_slot) free_slot = &presets[i]; }
        else if (presets[i].camera == camera && presets[i].index == index) found = &presets[i];
    }
    if (cmd == 1 && !found && free_slot) *free_slot = (preset_t){ camera, index };
    if (cmd == 2 && found) memset(found, 0, sizeof *found);
    return cmd == 1 ? (found || free_slot) : found != NULL;
}
