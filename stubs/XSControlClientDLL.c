/* XSControlClientDLL.c: stand-in for XSControlClientDLL.dll, the client library of the PTZ control server.
 * Caller: PTZControlEngine3CtrlService. */
#include "journal.h"

#define MT_CAMER_ANGLE 1 /* DorriRo.Service.Model.MessageType */
#define MAX_CHANNELS 64
#define MAX_PRESETS 32

typedef void (*ctrl_cb)(int32_t message, int32_t sub_message, void *text, int32_t length);
typedef struct { int32_t channel, level, vertical, zoom, locked, presets[MAX_PRESETS], npresets; } channel_t;

static ctrl_cb callback;
static int inited, logged_in;
static channel_t channels[MAX_CHANNELS];

static channel_t *find_channel(int32_t channel)
{
    for (int i = 0; i < MAX_CHANNELS; i++)
        if (channels[i].channel == channel) return &channels[i];
    for (int i = 0; i < MAX_CHANNELS; i++)
        if (channels[i].channel == 0) {
            channels[i].channel = channel;
            channels[i].zoom = 1;
            return &channels[i];
        }
    return NULL;
}

int32_t Init(const char *ip, int32_t port, ctrl_cb cb)
{
    J("Init %s %d", ip ? ip : "", port);
    if (empty(ip)) return 0;
    callback = cb;
    inited = 1;
    return 1;
}

void Uninit(void)
{
    J("Uninit");
    inited = logged_in = 0;
    callback = NULL;
}

int32_t ToLogin(int32_t level, int32_t user, const char *name)
{
    J("ToLogin %d %d %s", level, user, name ? name : "");
    logged_in = inited;
    return logged_in;
}

int32_t ToLogout(void)
{
    J("ToLogout");
    int was = logged_in;
    logged_in = 0;
    return was;
}

/* type 0 moves the head (0x10 to 0x13 set its angles, reported back), 1 locks it, 2 goes to and 3 sets a preset */
int32_t ToSendData2(int32_t channel, int32_t type, int32_t cmd, int32_t value, int32_t start)
{
    J("ToSendData2 %d %d %d %d %d", channel, type, cmd, value, start);
    channel_t *c = find_channel(channel);
    if (!inited || !logged_in || !c) return 0;
    switch (type) {
    case 0:
        if (cmd < 0x10 || cmd > 0x13) return 1;
        if (cmd == 0x10) { c->level = value; c->vertical = 0; c->zoom = 1; }
        if (cmd == 0x11) c->level = value;
        if (cmd == 0x12) c->vertical = value;
        if (cmd == 0x13) c->zoom = value;
        if (callback) {
            char text[64];
            int n = snprintf(text, sizeof text, "%d %d %d", c->level, c->vertical, c->zoom);
            callback(MT_CAMER_ANGLE, 0, text, n);
        }
        return 1;
    case 1:
        c->locked = start != 0;
        return 1;
    case 2:
        for (int i = 0; i < c->npresets; i++)
            if (c->presets[i] == cmd) return 1;
        return 0;
    case 3:
        for (int i = 0; i < c->npresets; i++)
            if (c->presets[i] == cmd) return 1;
        if (c->npresets == MAX_PRESETS) return 0;
        c->presets[c->npresets++] = cmd;
        return 1;
    }
    return 0;
}
