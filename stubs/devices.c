/* Device stand-in: reads the device file (path in RENBEVO_DEVICE_FILE) again on every call, so a
 * tester inserts or removes a card or passport by editing it. Format: "[kind name]" starts a
 * section, "key = value" lines follow, a key may repeat, "#" starts a comment line. */
#define _GNU_SOURCE
#include "devices.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

pthread_mutex_t dev_lock = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;

static char *trim(char *s)
{
    while (*s && isspace((unsigned char)*s)) s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = 0;
    return s;
}

devices_t *dev_load(void)
{
    devices_t *d = calloc(1, sizeof(devices_t));
    const char *path = getenv("RENBEVO_DEVICE_FILE");
    if (!path) return d;
    snprintf(d->dir, sizeof d->dir, "%s", path);
    char *slash = strrchr(d->dir, '/');
    if (slash) *slash = 0; else strcpy(d->dir, ".");
    FILE *f = fopen(path, "r");
    if (!f) return d;
    char line[8192];
    section_t *cur = NULL;
    while (fgets(line, sizeof line, f)) {
        char *t = trim(line);
        if (!*t || *t == '#') continue;
        if (*t == '[') {
            char *close = strrchr(t, ']');
            if (!close || d->n == MAX_SECTIONS) { cur = NULL; continue; }
            *close = 0;
            cur = &d->s[d->n++];
            char *body = trim(t + 1);
            char *space = strchr(body, ' ');
            if (space) { *space = 0; snprintf(cur->name, sizeof cur->name, "%s", trim(space + 1)); }
            snprintf(cur->kind, sizeof cur->kind, "%s", body);
            continue;
        }
        char *eq = strchr(t, '=');
        if (!cur || !eq || cur->n == MAX_ENTRIES) continue;
        *eq = 0;
        entry_t *e = &cur->e[cur->n++];
        snprintf(e->key, sizeof e->key, "%s", trim(t));
        e->value = strdup(trim(eq + 1));
    }
    fclose(f);
    return d;
}

void dev_free(devices_t *d)
{
    for (int i = 0; i < d->n; i++)
        for (int j = 0; j < d->s[i].n; j++) free(d->s[i].e[j].value);
    free(d);
}

section_t *dev_find(devices_t *d, const char *kind, const char *name)
{
    for (int i = 0; i < d->n; i++)
        if (!strcmp(d->s[i].kind, kind) && name && !strcmp(d->s[i].name, name)) return &d->s[i];
    return NULL;
}

section_t *dev_nth(devices_t *d, const char *kind, int index)
{
    for (int i = 0; i < d->n; i++)
        if (!strcmp(d->s[i].kind, kind) && index-- == 0) return &d->s[i];
    return NULL;
}

const char *sec_get(section_t *s, const char *key)
{
    if (!s) return NULL;
    for (int i = 0; i < s->n; i++)
        if (!strcmp(s->e[i].key, key)) return s->e[i].value;
    return NULL;
}

int sec_get_all(section_t *s, const char *key, const char **out, int max)
{
    int n = 0;
    for (int i = 0; s && i < s->n && n < max; i++)
        if (!strcmp(s->e[i].key, key)) out[n++] = s->e[i].value;
    return n;
}

int sec_int(section_t *s, const char *key, int def)
{
    const char *v = sec_get(s, key);
    return v ? atoi(v) : def;
}

int hex_parse(const char *text, unsigned char *out, int max)
{
    int n = 0, half = -1;
    for (; text && *text; text++) {
        int v;
        if (isspace((unsigned char)*text)) continue;
        if (*text >= '0' && *text <= '9') v = *text - '0';
        else if (tolower((unsigned char)*text) >= 'a' && tolower((unsigned char)*text) <= 'f') v = tolower((unsigned char)*text) - 'a' + 10;
        else break;
        if (half < 0) half = v;
        else { if (n < max) out[n] = (unsigned char)(half << 4 | v); n++; half = -1; }
    }
    return n;
}

int read_file(devices_t *d, const char *path, unsigned char **data)
{
    char full[2048];
    *data = NULL;
    if (!path || !*path) return -1;
    if (path[0] == '/') snprintf(full, sizeof full, "%s", path);
    else snprintf(full, sizeof full, "%s/%s", d->dir, path);
    FILE *f = fopen(full, "rb");
    if (!f) return -1;
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    *data = malloc(size > 0 ? size : 1);
    size = (long)fread(*data, 1, size, f);
    fclose(f);
    return (int)size;
}

void fill_bytes(const unsigned char *src, uint32_t n, unsigned char *dst, uint32_t *len)
{
    if (dst) memcpy(dst, src, n < *len ? n : *len);
    *len = n;
}

void fill_utf16(const char *src, uint16_t *dst, uint32_t *len)
{
    /* UTF-8 in, UTF-16 out; *len counts characters including the terminator */
    uint16_t buf[4096];
    uint32_t n = 0;
    const unsigned char *p = (const unsigned char *)(src ? src : "");
    while (*p && n < 4095) {
        uint32_t c = *p++;
        if (c >= 0xE0 && p[0] && p[1]) { c = (c & 0x0F) << 12 | (p[0] & 0x3F) << 6 | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0 && p[0]) { c = (c & 0x1F) << 6 | (p[0] & 0x3F); p += 1; }
        buf[n++] = (uint16_t)c;
    }
    buf[n++] = 0;
    if (dst) memcpy(dst, buf, (n < *len ? n : *len) * 2);
    *len = n;
}
