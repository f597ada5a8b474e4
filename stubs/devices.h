/* Device stand-in: shared declarations. The card readers, reader-control readers and passport
 * readers that the program drives are not on this machine; one shared library built from the
 * files in stubs/ stands in for all their vendor libraries and reads the devices from a plain
 * text file named by RENBEVO_DEVICE_FILE (see devices.txt). */
#ifndef DEVICES_H
#define DEVICES_H

#include <stdint.h>
#include <pthread.h>

#define MAX_ENTRIES 256
#define MAX_SECTIONS 32

typedef struct { char key[64]; char *value; } entry_t;

typedef struct {
    char kind[16];          /* "pcsc" or "passport" */
    char name[256];
    int n;
    entry_t e[MAX_ENTRIES];
} section_t;

typedef struct {
    int n;
    section_t s[MAX_SECTIONS];
    char dir[1024];         /* folder of the device file, for relative paths */
} devices_t;

extern pthread_mutex_t dev_lock;

devices_t *dev_load(void);
void dev_free(devices_t *d);
section_t *dev_find(devices_t *d, const char *kind, const char *name);
section_t *dev_nth(devices_t *d, const char *kind, int index);
const char *sec_get(section_t *s, const char *key);
int sec_get_all(section_t *s, const char *key, const char **out, int max);
int sec_int(section_t *s, const char *key, int def);
int hex_parse(const char *text, unsigned char *out, int max);
int read_file(devices_t *d, const char *path, unsigned char **data);

/* PC/SC side, shared with the reader-control and chip stand-ins */
section_t *pcsc_passport(devices_t *d, section_t *reader);
int pcsc_card_reachable(devices_t *d, section_t *reader);
int dalnotro_reaches(section_t *reader);

/* size-then-fill: with a null buffer only the size is reported */
void fill_bytes(const unsigned char *src, uint32_t n, unsigned char *dst, uint32_t *len);
void fill_utf16(const char *src, uint16_t *dst, uint32_t *len);

#endif
