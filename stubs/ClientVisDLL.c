/* ClientVisDLL.c: stand-in for ClientVisDLL.dll, the PTZ service of the V5 video platform.
 * Caller: PTZControlEngin4VIS. */
#include "journal.h"

#define MAX_PRESETS 256

typedef struct { int32_t UserID, Right; } VisPTZUserInfo;

static int connected;
static stub_preset_t presets[MAX_PRESETS];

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

int32_t presetVisPTZ(int32_t camera, int32_t cmd, int32_t index, VisPTZUserInfo user)
{
    J("presetVisPTZ %d %d %d %d %d", camera, cmd, index, user.UserID, user.Right);
    if (!connected) return 0;
    return preset_op(presets, MAX_PRESETS, 0, camera, cmd, index);
}
