/* Stand-in for RDNIDLib.dll, the Thai ID-card library, and for its ZD companion (the same entry
 * points are linked as libRDNIDLibZD.so too). The readers are the PC/SC readers of the device
 * file. The library checks a licence file: no key is made for it and this stand-in accepts none,
 * so card data reads answer NID_INVALID_LICENSE (-2) and the licence server always refuses. */
#include "devices.h"
#include <stdio.h>
#include <string.h>

#define NID_SUCCESS                 0
#define NID_INVALID_LICENSE        -2
#define NID_READER_NOT_FOUND       -3
#define NID_LICENSE_FILE_ERROR    -12
#define NID_CARD_NOT_FOUND        -16
#define NID_LICENSE_UPDATE_ERROR  -18
#define NID_READER_SELECTION_ERROR -19

static char license_file[1024];

static int license_file_exists(void)
{
    FILE *f = license_file[0] ? fopen(license_file, "rb") : NULL;
    if (f) fclose(f);
    return f != NULL;
}

/* The path may use backslashes, as the agent joins them. */
int32_t openNIDLibRD(const char *path)
{
    snprintf(license_file, sizeof license_file, "%s", path ? path : "");
    for (char *p = license_file; *p; p++) if (*p == '\\') *p = '/';
    return license_file_exists() ? NID_INVALID_LICENSE : NID_LICENSE_FILE_ERROR;
}

int32_t getNIDLibHandleDD(intptr_t *handle) { *handle = 0x4E4944; return NID_SUCCESS; }
int32_t closeNIDLibRD(void) { return NID_SUCCESS; }

/* "name;name;..." and the number of readers */
int32_t getReaderListRD(char *list, int32_t size)
{
    devices_t *d = dev_load();
    section_t *s;
    int n = 0, used = 0;
    list[0] = 0;
    for (int i = 0; (s = dev_nth(d, "pcsc", i)) != NULL; i++) {
        int len = snprintf(list + used, size - used, "%s%s", n ? ";" : "", s->name);
        if (used + len >= size) break;
        used += len;
        n++;
    }
    dev_free(d);
    return n ? n : NID_READER_NOT_FOUND;
}

/* A reader handle is the reader's place in the device file, counted from 1. */
static section_t *reader_of(devices_t *d, intptr_t handle)
{
    return handle > 0 ? dev_nth(d, "pcsc", (int)handle - 1) : NULL;
}

intptr_t selectReaderRD(const char *name)
{
    devices_t *d = dev_load();
    section_t *s;
    intptr_t handle = NID_READER_NOT_FOUND;
    for (int i = 0; (s = dev_nth(d, "pcsc", i)) != NULL; i++)
        if (!strcmp(s->name, name)) { handle = i + 1; break; }
    dev_free(d);
    return handle;
}

static int32_t with_reader(intptr_t handle, int need_card)
{
    devices_t *d = dev_load();
    section_t *reader = reader_of(d, handle);
    int32_t rc = !reader ? NID_READER_SELECTION_ERROR : need_card && !pcsc_card_reachable(d, reader) ? NID_CARD_NOT_FOUND : NID_SUCCESS;
    dev_free(d);
    return rc;
}

int32_t deselectReaderRD(intptr_t handle) { return with_reader(handle, 0); }
int32_t connectCardRD(intptr_t handle) { return with_reader(handle, 1); }
int32_t disconnectCardRD(intptr_t handle) { return with_reader(handle, 0); }

/* The reader ID (16 bytes, "reader_id" in hex) comes with NID_INVALID_LICENSE: no licence. */
int32_t getRidDD(intptr_t handle, unsigned char *rid)
{
    devices_t *d = dev_load();
    section_t *reader = reader_of(d, handle);
    unsigned char id[64] = { 0 };
    if (reader) hex_parse(sec_get(reader, "reader_id"), id, sizeof id);
    dev_free(d);
    if (!reader) return NID_READER_SELECTION_ERROR;
    memcpy(rid, id, 16);
    return NID_INVALID_LICENSE;
}

int32_t getNIDNumberRD(intptr_t handle, unsigned char *number) { return NID_INVALID_LICENSE; }
int32_t getNIDTextRD(intptr_t handle, unsigned char *text, int32_t size) { return NID_INVALID_LICENSE; }
int32_t getATextDD(intptr_t handle, unsigned char *text, int32_t size) { return NID_INVALID_LICENSE; }
int32_t getNIDPhotoRD(intptr_t handle, unsigned char *photo, int32_t *size) { *size = 0; return NID_INVALID_LICENSE; }

int32_t getSoftwareInfoRD(char *info)
{
    strcpy(info, "RDNIDLib device stand-in 1.0");
    return NID_SUCCESS;
}

int32_t getLicenseInfoRD(char *info)
{
    strcpy(info, license_file_exists() ? "Licence not accepted" : "Licence file not found");
    return NID_SUCCESS;
}

/* Stands for the vendor's licence server, which is not reached: always refused. */
int32_t updateLicenseFileRD(const char *path) { return NID_LICENSE_UPDATE_ERROR; }

int32_t attachLibZD(intptr_t handle) { return NID_SUCCESS; }

int32_t getSoftwareInfoZD(char *info)
{
    strcpy(info, "RDNIDLibZD device stand-in 1.0");
    return NID_SUCCESS;
}

int32_t getSTextZD(intptr_t handle, const char *name, unsigned char *text) { return NID_INVALID_LICENSE; }
