/* journal.h: the call journal every stand-in in stubs/ shares.
 * Each call is appended as one line "function arg arg ..." and echoed to stderr; stub_calls() hands the
 * journal out as text and stub_reset() clears it. Also the blank BMP a device writes for a picture, and
 * the preset table the PTZ stand-ins keep. */
#ifndef STUB_JOURNAL_H
#define STUB_JOURNAL_H
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *journal_text;
static size_t journal_len, journal_cap;
static pthread_mutex_t journal_lock = PTHREAD_MUTEX_INITIALIZER;

static void J(const char *fmt, ...)
{
    char line[1024];
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(line, sizeof line, fmt, ap);
    va_end(ap);
    if (n < 0) return;
    if ((size_t)n >= sizeof line) n = sizeof line - 1;
    pthread_mutex_lock(&journal_lock);
    if (journal_len + n + 2 > journal_cap) {
        journal_cap = (journal_len + n + 2) * 2;
        journal_text = realloc(journal_text, journal_cap);
    }
    memcpy(journal_text + journal_len, line, n);
    journal_len += n;
    journal_text[journal_len++] = '\n';
    journal_text[journal_len] = 0;
    pthread_mutex_unlock(&journal_lock);
    fprintf(stderr, "[stub] %s\n", line);
}

const char *stub_calls(void) { return journal_text ? journal_text : ""; }

void stub_reset(void)
{
    pthread_mutex_lock(&journal_lock);
    journal_len = 0;
    if (journal_text) journal_text[0] = 0;
    pthread_mutex_unlock(&journal_lock);
}

/* A blank 2x2 24-bit BMP, as a camera writes for a picture. */
static inline int write_blank_bmp(const char *path)
{
    static const uint8_t bmp[70] = {
        'B', 'M', 70, 0, 0, 0, 0, 0, 0, 0, 54, 0, 0, 0,       /* file header */
        40, 0, 0, 0, 2, 0, 0, 0, 2, 0, 0, 0, 1, 0, 24, 0,   /* info header: 2x2, 24 bits */
        0, 0, 0, 0, 16, 0, 0, 0, 0x13, 0x0b, 0, 0, 0x13, 0x0b, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0,
    };
    FILE *f = path && *path ? fopen(path, "wb") : NULL;
    if (!f) return 0;
    int ok = fwrite(bmp, 1, sizeof bmp, f) == sizeof bmp;
    return fclose(f) == 0 && ok;
}

static inline int empty(const char *s) { return s == NULL || *s == 0; }

/* A device's presets, keyed by owner (a login or connection), camera and index. */
typedef struct { int64_t owner; int32_t camera, index, used; } stub_preset_t;

/* cmd 1 sets a preset, 2 deletes it and 3 goes to it; going to or deleting one never set fails. */
static inline int preset_op(stub_preset_t *table, int size, int64_t owner, int32_t camera, int32_t cmd, int32_t index)
{
    stub_preset_t *found = NULL, *free_slot = NULL;
    for (int i = 0; i < size; i++) {
        stub_preset_t *p = &table[i];
        if (!p->used) { if (!free_slot) free_slot = p; }
        else if (p->owner == owner && p->camera == camera && p->index == index) found = p;
    }
    switch (cmd) {
    case 1:
        if (!found && free_slot) *free_slot = (stub_preset_t){ owner, camera, index, 1 };
        return found || free_slot;
    case 2:
        if (found) memset(found, 0, sizeof *found);
        return found != NULL;
    case 3:
        return found != NULL;
    }
    return 0;
}

#endif
