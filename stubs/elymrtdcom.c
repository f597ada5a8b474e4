/* Stand-in for ElyMRTDCom.dll, the passport reader library: the readers are the [passport PORT]
 * sections of the device file. A thread of its own raises the registered callbacks when the file
 * shows a passport arrive (auto-select, then enter) or leave. Port names come as C strings. */
#include "devices.h"
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define ELY_SUCCESS                     0
#define WP_PASSPORT_READER_NOT_FOUND -203
#define WP_DOCUMENT_NOT_FOUND        -216

typedef void (*callback_t)(void);
static callback_t on_enter, on_leave, on_auto_select;
static char current[256];
static int watching;

static section_t *port_of(devices_t *d, const unsigned char *name)
{
    return dev_find(d, "passport", (const char *)name);
}

/* Each callback runs on a short-lived thread of its own, so the watching thread never enters the
 * managed runtime, which would otherwise wait for it when the program ends. */
static void *call(void *f)
{
    ((callback_t)f)();
    return NULL;
}

static void raise_event(callback_t f)
{
    pthread_t thread;
    if (!f || pthread_create(&thread, NULL, call, (void *)f)) return;
    pthread_join(thread, NULL);
}

static void *watch(void *unused)
{
    char names[MAX_SECTIONS][256];
    int present[MAX_SECTIONS], known = 0;
    for (int first = 1;; first = 0) {
        devices_t *d = dev_load();
        section_t *s;
        for (int i = 0; (s = dev_nth(d, "passport", i)) != NULL; i++) {
            int j, now = sec_int(s, "present", 0);
            for (j = 0; j < known && strcmp(names[j], s->name); j++) ;
            if (j == known && known < MAX_SECTIONS) { snprintf(names[known], 256, "%s", s->name); present[known++] = now; continue; }
            if (j == known || now == present[j]) continue;
            present[j] = now;
            if (first) continue;
            snprintf(current, sizeof current, "%s", s->name);
            if (now) { raise_event(on_auto_select); raise_event(on_enter); }
            else raise_event(on_leave);
        }
        dev_free(d);
        usleep(200000);
    }
    return NULL;
}

static void start_watching(void)
{
    pthread_t thread;
    if (watching++) return;
    pthread_create(&thread, NULL, watch, NULL);
    pthread_detach(thread);
}

void setCardEnterCallback(callback_t f) { on_enter = f; start_watching(); }
void setCardLeaveCallback(callback_t f) { on_leave = f; start_watching(); }
void setAutoPPSelectCallback(callback_t f) { on_auto_select = f; start_watching(); }

/* The stand-in raises its events whatever the setting; the agent decides on auto read. */
void ely_setAutoReadPassport(int32_t on) { }

void ely_getSoftwareinfo(char *info) { strcpy(info, "ElyMRTDCom device stand-in 1.0"); }

/* The ports, ';' between them */
int32_t ely_getComPortList_ELY(char *list)
{
    devices_t *d = dev_load();
    section_t *s;
    int n = 0;
    list[0] = 0;
    for (int i = 0; (s = dev_nth(d, "passport", i)) != NULL && strlen(list) + strlen(s->name) + 2 < 1024; i++, n++) {
        if (n) strcat(list, ";");
        strcat(list, s->name);
    }
    dev_free(d);
    return n ? ELY_SUCCESS : WP_PASSPORT_READER_NOT_FOUND;
}

int32_t ely_selectPPReader(const unsigned char *port)
{
    devices_t *d = dev_load();
    section_t *s = port_of(d, port);
    if (s) snprintf(current, sizeof current, "%s", s->name);
    dev_free(d);
    return s ? ELY_SUCCESS : WP_PASSPORT_READER_NOT_FOUND;
}

/* The MRZ lines with "\r" between them */
int32_t ely_ReadMrz(const unsigned char *port, char *mrz, int32_t *len)
{
    devices_t *d = dev_load();
    section_t *s = port_of(d, port);
    const char *lines[3];
    int n = s && sec_int(s, "present", 0) ? sec_get_all(s, "mrz", lines, 3) : 0;
    mrz[0] = 0;
    for (int i = 0; i < n; i++) { if (i) strcat(mrz, "\r"); strncat(mrz, lines[i], 60); }
    *len = (int32_t)strlen(mrz);
    dev_free(d);
    return !s ? WP_PASSPORT_READER_NOT_FOUND : n ? ELY_SUCCESS : WP_DOCUMENT_NOT_FOUND;
}

/* The reader ID; the result is its length */
int32_t ely_getRidPW(const unsigned char *port, char *rid)
{
    devices_t *d = dev_load();
    section_t *s = port_of(d, port);
    const char *id = sec_get(s, "reader_id");
    snprintf(rid, 256, "%s", id ? id : "");
    dev_free(d);
    return !s ? WP_PASSPORT_READER_NOT_FOUND : (int32_t)strlen(rid);
}

/* "USB#part number#firmware" of the port */
void ely_PPReaderInfo(const unsigned char *port, const unsigned char *firmware_ctl, char *info)
{
    devices_t *d = dev_load();
    section_t *s = port_of(d, port);
    const char *part = sec_get(s, "part_number"), *fw = sec_get(s, "firmware");
    if (s) snprintf(info, 1024, "USB#%s#%s", part ? part : "", fw ? fw : "");
    else info[0] = 0;
    dev_free(d);
}

/* The port of the last selection or passport event */
void ReaderNamepass(char *name, int32_t *len)
{
    strcpy(name, current);
    *len = (int32_t)strlen(current);
}

void ely_getPartNumber(char *part, int32_t *len)
{
    devices_t *d = dev_load();
    const char *v = sec_get(dev_find(d, "passport", current), "part_number");
    snprintf(part, 256, "%s", v ? v : "");
    *len = (int32_t)strlen(part);
    dev_free(d);
}
