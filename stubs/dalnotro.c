/* Stand-in for DalnoTroControl.dll, the reader-control library: the readers are the [pcsc NAME]
 * sections that have a 32-character "serial". A card with "antenna = back" or "front" is
 * reachable over PC/SC only while that antenna is switched on and the RF field is on. */
#include "devices.h"
#include <stdio.h>
#include <string.h>
#include <stdlib.h>

#define DT_OK          0
#define DT_NOT_OPEN    1
#define DT_NO_READER   2
#define DT_BAD_PARAM   3
#define SN_SIZE        32
#define RF_BLOCK       128

typedef struct {
    char serial[SN_SIZE + 1];
    int antenna;            /* 0 front, 1 back */
    int rf_on;
    int polling;
    unsigned char static_rf[RF_BLOCK];
    unsigned char dynamic_rf[RF_BLOCK];
    unsigned char ctl[256];
} reader_state_t;

static reader_state_t states[16];
static int state_count;
static reader_state_t *open_reader;

static reader_state_t *state_of(const char *serial)
{
    for (int i = 0; i < state_count; i++)
        if (!strncmp(states[i].serial, serial, SN_SIZE)) return &states[i];
    if (state_count == 16) return &states[15];
    reader_state_t *st = &states[state_count++];
    memset(st, 0, sizeof *st);
    snprintf(st->serial, sizeof st->serial, "%s", serial);
    st->rf_on = 1;
    return st;
}

int dalnotro_reaches(section_t *reader)
{
    const char *antenna = sec_get(reader, "antenna");
    const char *serial = sec_get(reader, "serial");
    if (!antenna || !serial) return 1;
    pthread_mutex_lock(&dev_lock);
    reader_state_t *st = state_of(serial);
    int reached = st->rf_on && st->antenna == (strcmp(antenna, "back") == 0);
    pthread_mutex_unlock(&dev_lock);
    return reached;
}

static section_t *open_section(devices_t *d)
{
    section_t *s;
    for (int i = 0; open_reader && (s = dev_nth(d, "pcsc", i)) != NULL; i++) {
        const char *serial = sec_get(s, "serial");
        if (serial && !strncmp(serial, open_reader->serial, SN_SIZE)) return s;
    }
    return NULL;
}

static int open_serial(const unsigned char *wanted)
{
    devices_t *d = dev_load();
    section_t *s;
    int rc = DT_NO_READER;
    for (int i = 0; (s = dev_nth(d, "pcsc", i)) != NULL; i++) {
        const char *serial = sec_get(s, "serial");
        if (serial && strlen(serial) == SN_SIZE && (!wanted || !memcmp(serial, wanted, SN_SIZE))) {
            pthread_mutex_lock(&dev_lock);
            open_reader = state_of(serial);
            pthread_mutex_unlock(&dev_lock);
            rc = DT_OK;
            break;
        }
    }
    dev_free(d);
    return rc;
}

int32_t RDR_OpenComm(void) { return open_serial(NULL); }

int32_t RDR_OpenCommEx(const unsigned char *serial) { return serial ? open_serial(serial) : DT_BAD_PARAM; }

int32_t RDR_CloseComm(void)
{
    open_reader = NULL;
    return DT_OK;
}

/* The antenna switch FF 00 00 00 03 13 15 xx (xx 00 front, 01 back) answers 90 00 at reply
 * bytes 8 and 9; any other command answers 6D 00 there. */
int32_t RDR_SendCommand(unsigned char type, unsigned char slot, const unsigned char *in, uint32_t inLen, unsigned char *out, uint32_t *outLen)
{
    static const unsigned char antenna_switch[] = { 0xFF, 0x00, 0x00, 0x00, 0x03, 0x13, 0x15 };
    if (!open_reader) return DT_NOT_OPEN;
    if (!out || *outLen < 10) return DT_BAD_PARAM;
    memset(out, 0, 10);
    out[0] = 0x80;
    out[1] = 2;
    out[5] = slot;
    if (inLen == 8 && !memcmp(in, antenna_switch, 7) && in[7] <= 1) {
        open_reader->antenna = in[7];
        out[8] = 0x90; out[9] = 0x00;
    } else {
        out[8] = 0x6D; out[9] = 0x00;
    }
    *outLen = 10;
    return DT_OK;
}

int32_t RDR_GetFirmwareVersion(unsigned char *major, unsigned char *minor, unsigned char *build)
{
    if (!open_reader) return DT_NOT_OPEN;
    devices_t *d = dev_load();
    const char *fw = sec_get(open_section(d), "firmware");
    int a = 0, b = 0, c = 0;
    if (fw) sscanf(fw, "%d.%d.%d", &a, &b, &c);
    dev_free(d);
    *major = a; *minor = b; *build = c;
    return fw ? DT_OK : DT_NO_READER;
}

int32_t RDR_GetSerialNumber(unsigned char *serial)
{
    if (!open_reader) return DT_NOT_OPEN;
    memcpy(serial, open_reader->serial, SN_SIZE);
    return DT_OK;
}

int32_t RDR_SetRF(int32_t active)
{
    if (!open_reader) return DT_NOT_OPEN;
    open_reader->rf_on = active != 0;
    return DT_OK;
}

int32_t RDR_StopPolling(void)
{
    if (!open_reader) return DT_NOT_OPEN;
    open_reader->polling = 0;
    return DT_OK;
}

/* Polling powers the field again. */
int32_t RDR_StartPolling(void)
{
    if (!open_reader) return DT_NOT_OPEN;
    open_reader->polling = 1;
    open_reader->rf_on = 1;
    return DT_OK;
}

static int32_t get_block(const unsigned char *block, unsigned char *out, uint32_t *size)
{
    if (!open_reader) return DT_NOT_OPEN;
    if (!out || *size < RF_BLOCK) return DT_BAD_PARAM;
    memcpy(out, block, RF_BLOCK);
    *size = RF_BLOCK;
    return DT_OK;
}

static int32_t set_block(unsigned char *block, const unsigned char *in, uint32_t size)
{
    if (!open_reader) return DT_NOT_OPEN;
    if (!in || size != RF_BLOCK) return DT_BAD_PARAM;
    memcpy(block, in, RF_BLOCK);
    return DT_OK;
}

int32_t RDR_GetStaticRFParams(unsigned char *out, uint32_t *size) { return get_block(open_reader ? open_reader->static_rf : NULL, out, size); }
int32_t RDR_SetStaticRFParams(const unsigned char *in, uint32_t size) { return set_block(open_reader ? open_reader->static_rf : NULL, in, size); }
int32_t RDR_GetDynamicRFParams(unsigned char *out, uint32_t *size) { return get_block(open_reader ? open_reader->dynamic_rf : NULL, out, size); }
int32_t RDR_SetDynamicRFParams(const unsigned char *in, uint32_t size) { return set_block(open_reader ? open_reader->dynamic_rf : NULL, in, size); }

int32_t RDR_ReadCTLRegister(unsigned char address, unsigned char *value)
{
    if (!open_reader) return DT_NOT_OPEN;
    *value = open_reader->ctl[address];
    return DT_OK;
}

int32_t RDR_WriteCTLRegister(unsigned char address, unsigned char value)
{
    if (!open_reader) return DT_NOT_OPEN;
    open_reader->ctl[address] = value;
    return DT_OK;
}

/* Serials of the reader-control readers, 32 bytes each; *count is the room in, the number out. */
int32_t RDR_ListReaders(unsigned char *list, uint32_t *count)
{
    devices_t *d = dev_load();
    section_t *s;
    uint32_t n = 0;
    for (int i = 0; (s = dev_nth(d, "pcsc", i)) != NULL; i++) {
        const char *serial = sec_get(s, "serial");
        if (!serial || strlen(serial) != SN_SIZE) continue;
        if (n < *count) memcpy(list + n * SN_SIZE, serial, SN_SIZE);
        n++;
    }
    dev_free(d);
    if (n > *count) n = *count;
    *count = n;
    return DT_OK;
}
