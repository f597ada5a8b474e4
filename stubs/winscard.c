/* Stand-in for WinSCard.dll, the PC/SC service: the readers are the [pcsc NAME] sections of the
 * device file. Handles are 32-bit values handed out pointer-sized, as SCARDCONTEXT and SCARDHANDLE
 * are; DWORDs are 32 bits, as the C# declarations marshal. */
#include "devices.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <time.h>

#define SCARD_S_SUCCESS              0
#define SCARD_E_CANCELLED            ((int32_t)0x80100002)
#define SCARD_E_INVALID_HANDLE       ((int32_t)0x80100003)
#define SCARD_E_INSUFFICIENT_BUFFER  ((int32_t)0x80100008)
#define SCARD_E_UNKNOWN_READER       ((int32_t)0x80100009)
#define SCARD_E_TIMEOUT              ((int32_t)0x8010000A)
#define SCARD_E_SHARING_VIOLATION    ((int32_t)0x8010000B)
#define SCARD_E_NO_SMARTCARD         ((int32_t)0x8010000C)
#define SCARD_E_NOT_TRANSACTED       ((int32_t)0x80100016)
#define SCARD_E_UNSUPPORTED_FEATURE  ((int32_t)0x80100022)
#define SCARD_E_NO_READERS_AVAILABLE ((int32_t)0x8010002E)
#define SCARD_W_REMOVED_CARD         ((int32_t)0x80100069)

#define SCARD_STATE_IGNORE    0x0001
#define SCARD_STATE_CHANGED   0x0002
#define SCARD_STATE_UNKNOWN   0x0004
#define SCARD_STATE_EMPTY     0x0010
#define SCARD_STATE_PRESENT   0x0020
#define SCARD_AUTOALLOCATE    0xFFFFFFFFu
#define SCARD_PROTOCOL_T1     2
#define SCARD_SHARE_EXCLUSIVE 1
#define SCARD_SPECIFIC        6

typedef struct {
    const char *szReader;
    void *pvUserData;
    uint32_t dwCurrentState;
    uint32_t dwEventState;
    uint32_t cbAtr;
    unsigned char rgbAtr[36];
} readerstate_t;

typedef struct { uint32_t protocol; uint32_t pci_length; } io_request_t;

#define MAX_HANDLES 64
static struct { uint32_t handle; int cancelled; } contexts[MAX_HANDLES];
static struct { uint32_t handle; char reader[256]; uint32_t protocol; int exclusive; int transaction; } cards[MAX_HANDLES];
static uint32_t next_handle = 0x1000;

static int context_index(uint32_t h)
{
    for (int i = 0; i < MAX_HANDLES; i++) if (h && contexts[i].handle == h) return i;
    return -1;
}

static int card_index(uint32_t h)
{
    for (int i = 0; i < MAX_HANDLES; i++) if (h && cards[i].handle == h) return i;
    return -1;
}

/* A passport lying on a passport reader makes the card of that reader's chip interface. */
section_t *pcsc_passport(devices_t *d, section_t *reader)
{
    for (int i = 0; reader && i < d->n; i++) {
        const char *p = sec_get(&d->s[i], "pcsc");
        if (!strcmp(d->s[i].kind, "passport") && p && !strcmp(p, reader->name)) return &d->s[i];
    }
    return NULL;
}

int pcsc_card_reachable(devices_t *d, section_t *reader)
{
    if (!reader) return 0;
    section_t *passport = pcsc_passport(d, reader);
    if (!(passport ? sec_int(passport, "present", 0) : sec_int(reader, "card", 0))) return 0;
    return dalnotro_reaches(reader);
}

static int card_atr(section_t *reader, unsigned char *atr)
{
    const char *text = sec_get(reader, "atr");
    int n = hex_parse(text ? text : "3B 80 80 01 01", atr, 33);
    return n > 33 ? 33 : n;
}

/* The card behind a handle, or the error to give when it is gone. */
static int32_t check_card(uint32_t hCard, devices_t **d, section_t **reader)
{
    int i = card_index(hCard);
    if (i < 0) return SCARD_E_INVALID_HANDLE;
    *d = dev_load();
    *reader = dev_find(*d, "pcsc", cards[i].reader);
    if (!pcsc_card_reachable(*d, *reader)) { dev_free(*d); return SCARD_W_REMOVED_CARD; }
    return SCARD_S_SUCCESS;
}

int32_t SCardEstablishContext(uint32_t scope, void *r1, void *r2, uintptr_t *phContext)
{
    pthread_mutex_lock(&dev_lock);
    int i;
    for (i = 0; i < MAX_HANDLES && contexts[i].handle; i++) ;
    if (i == MAX_HANDLES) i = 0;
    contexts[i].handle = next_handle++;
    contexts[i].cancelled = 0;
    *phContext = contexts[i].handle;
    pthread_mutex_unlock(&dev_lock);
    return SCARD_S_SUCCESS;
}

int32_t SCardReleaseContext(uint32_t hContext)
{
    int i = context_index(hContext);
    if (i < 0) return SCARD_E_INVALID_HANDLE;
    contexts[i].handle = 0;
    return SCARD_S_SUCCESS;
}

int32_t SCardListReaders(uint32_t hContext, const char *groups, char *readers, uint32_t *pcchReaders)
{
    if (context_index(hContext) < 0) return SCARD_E_INVALID_HANDLE;
    devices_t *d = dev_load();
    char list[8192];
    uint32_t n = 0;
    section_t *s;
    for (int i = 0; (s = dev_nth(d, "pcsc", i)) != NULL; i++) {
        size_t len = strlen(s->name) + 1;
        if (n + len + 1 > sizeof list) break;
        memcpy(list + n, s->name, len);
        n += len;
    }
    dev_free(d);
    if (n == 0) return SCARD_E_NO_READERS_AVAILABLE;
    list[n++] = 0;
    if (readers) {
        if (*pcchReaders < n) { *pcchReaders = n; return SCARD_E_INSUFFICIENT_BUFFER; }
        memcpy(readers, list, n);
    }
    *pcchReaders = n;
    return SCARD_S_SUCCESS;
}

int32_t SCardConnect(uint32_t hContext, const char *reader, uint32_t share, uint32_t protocols, uintptr_t *phCard, uint32_t *pdwActiveProtocol)
{
    if (context_index(hContext) < 0) return SCARD_E_INVALID_HANDLE;
    pthread_mutex_lock(&dev_lock);
    devices_t *d = dev_load();
    section_t *s = dev_find(d, "pcsc", reader);
    int32_t rc = SCARD_S_SUCCESS;
    if (!s) rc = SCARD_E_UNKNOWN_READER;
    else if (!pcsc_card_reachable(d, s)) rc = SCARD_E_NO_SMARTCARD;
    for (int i = 0; rc == SCARD_S_SUCCESS && i < MAX_HANDLES; i++)
        if (cards[i].handle && !strcmp(cards[i].reader, reader) && (cards[i].exclusive || share == SCARD_SHARE_EXCLUSIVE))
            rc = SCARD_E_SHARING_VIOLATION;
    if (rc == SCARD_S_SUCCESS) {
        int i;
        for (i = 0; i < MAX_HANDLES && cards[i].handle; i++) ;
        if (i == MAX_HANDLES) i = 0;
        cards[i].handle = next_handle++;
        snprintf(cards[i].reader, sizeof cards[i].reader, "%s", reader);
        cards[i].protocol = (protocols & SCARD_PROTOCOL_T1) ? SCARD_PROTOCOL_T1 : 1;
        cards[i].exclusive = share == SCARD_SHARE_EXCLUSIVE;
        cards[i].transaction = 0;
        *phCard = cards[i].handle;
        *pdwActiveProtocol = cards[i].protocol;
    }
    dev_free(d);
    pthread_mutex_unlock(&dev_lock);
    return rc;
}

int32_t SCardDisconnect(uint32_t hCard, uint32_t disposition)
{
    int i = card_index(hCard);
    if (i < 0) return SCARD_E_INVALID_HANDLE;
    cards[i].handle = 0;
    return SCARD_S_SUCCESS;
}

int32_t SCardReconnect(uint32_t hCard, uint32_t share, uint32_t protocols, uint32_t initialization, uint32_t *pdwActiveProtocol)
{
    devices_t *d;
    section_t *reader;
    int32_t rc = check_card(hCard, &d, &reader);
    if (rc != SCARD_S_SUCCESS) return rc;
    dev_free(d);
    int i = card_index(hCard);
    cards[i].protocol = (protocols & SCARD_PROTOCOL_T1) ? SCARD_PROTOCOL_T1 : 1;
    *pdwActiveProtocol = cards[i].protocol;
    return SCARD_S_SUCCESS;
}

int32_t SCardStatus(uint32_t hCard, void *mszReaders, uint32_t *pcchReaderLen, uint32_t *pdwState, uint32_t *pdwProtocol, unsigned char *pbAtr, uint32_t *pcbAtrLen)
{
    devices_t *d;
    section_t *reader;
    int32_t rc = check_card(hCard, &d, &reader);
    if (rc != SCARD_S_SUCCESS) return rc;
    unsigned char atr[64];
    int len = card_atr(reader, atr);
    /* *pcbAtrLen is the room in pbAtr */
    if (pbAtr && *pcbAtrLen < (uint32_t)len) { dev_free(d); return SCARD_E_INSUFFICIENT_BUFFER; }
    int i = card_index(hCard);
    /* the reader name as a UTF-16 multi-string: name, NUL, NUL */
    uint32_t n = (uint32_t)strlen(cards[i].reader) + 2;
    uint16_t *names = calloc(n, sizeof(uint16_t));
    for (uint32_t k = 0; k + 2 < n; k++) names[k] = (unsigned char)cards[i].reader[k];
    if (*pcchReaderLen == SCARD_AUTOALLOCATE) *(uint16_t **)mszReaders = names;
    else {
        if (mszReaders) memcpy(mszReaders, names, (n < *pcchReaderLen ? n : *pcchReaderLen) * 2);
        free(names);
    }
    *pcchReaderLen = n;
    *pdwState = SCARD_SPECIFIC;
    *pdwProtocol = cards[i].protocol;
    if (pbAtr) memcpy(pbAtr, atr, len);
    *pcbAtrLen = len;
    dev_free(d);
    return SCARD_S_SUCCESS;
}

int32_t SCardFreeMemory(uint32_t hContext, void *mem)
{
    free(mem);
    return SCARD_S_SUCCESS;
}

/* Answers from "apdu = COMMAND : RESPONSE" lines (or "control = IN : OUT"), hex on both sides. */
static int table_answer(section_t *reader, const char *key, const unsigned char *in, int inlen, unsigned char *out, int outmax)
{
    const char *lines[MAX_ENTRIES];
    int n = sec_get_all(reader, key, lines, MAX_ENTRIES);
    for (int i = 0; i < n; i++) {
        const char *colon = strchr(lines[i], ':');
        unsigned char cmd[512];
        if (!colon) continue;
        char left[1024];
        snprintf(left, sizeof left, "%.*s", (int)(colon - lines[i]), lines[i]);
        if (hex_parse(left, cmd, sizeof cmd) == inlen && !memcmp(cmd, in, inlen))
            return hex_parse(colon + 1, out, outmax);
    }
    return -1;
}

int32_t SCardTransmit(uint32_t hCard, const io_request_t *sendPci, const unsigned char *send, int32_t sendLen, void *recvPci, unsigned char *recv, int32_t *recvLen)
{
    devices_t *d;
    section_t *reader;
    int32_t rc = check_card(hCard, &d, &reader);
    if (rc != SCARD_S_SUCCESS) return rc;
    unsigned char answer[4096];
    int n = table_answer(reader, "apdu", send, sendLen, answer, sizeof answer);
    dev_free(d);
    if (n < 0) { answer[0] = 0x6D; answer[1] = 0x00; n = 2; }
    if (n > *recvLen) return SCARD_E_INSUFFICIENT_BUFFER;
    memcpy(recv, answer, n);
    *recvLen = n;
    return SCARD_S_SUCCESS;
}

int32_t SCardControl(uint32_t hCard, uint32_t code, const unsigned char *in, int32_t inLen, unsigned char *out, int32_t outSize, uint32_t *returned)
{
    devices_t *d;
    section_t *reader;
    int32_t rc = check_card(hCard, &d, &reader);
    if (rc != SCARD_S_SUCCESS) return rc;
    unsigned char answer[4096];
    int n = table_answer(reader, "control", in, inLen, answer, sizeof answer);
    dev_free(d);
    if (n < 0) return SCARD_E_UNSUPPORTED_FEATURE;
    if (n > outSize) return SCARD_E_INSUFFICIENT_BUFFER;
    memcpy(out, answer, n);
    *returned = n;
    return SCARD_S_SUCCESS;
}

int32_t SCardBeginTransaction(uint32_t hCard)
{
    devices_t *d;
    section_t *reader;
    int32_t rc = check_card(hCard, &d, &reader);
    if (rc != SCARD_S_SUCCESS) return rc;
    dev_free(d);
    cards[card_index(hCard)].transaction = 1;
    return SCARD_S_SUCCESS;
}

int32_t SCardEndTransaction(uint32_t hCard, uint32_t disposition)
{
    int i = card_index(hCard);
    if (i < 0) return SCARD_E_INVALID_HANDLE;
    if (!cards[i].transaction) return SCARD_E_NOT_TRANSACTED;
    cards[i].transaction = 0;
    return SCARD_S_SUCCESS;
}

int32_t SCardCancel(uint32_t hContext)
{
    int i = context_index(hContext);
    if (i < 0) return SCARD_E_INVALID_HANDLE;
    contexts[i].cancelled = 1;
    return SCARD_S_SUCCESS;
}

/* Blocks until a reader's card state differs from dwCurrentState, the timeout ends or
 * SCardCancel is called on the context. */
int32_t SCardGetStatusChange(uint32_t hContext, uint32_t timeout, readerstate_t *states, uint32_t count)
{
    int c = context_index(hContext);
    if (c < 0) return SCARD_E_INVALID_HANDLE;
    struct timespec start, now;
    clock_gettime(CLOCK_MONOTONIC, &start);
    for (;;) {
        int changed = 0;
        devices_t *d = dev_load();
        for (uint32_t i = 0; i < count; i++) {
            readerstate_t *rs = &states[i];
            if ((rs->dwCurrentState & SCARD_STATE_IGNORE) || !rs->szReader || !strncmp(rs->szReader, "\\\\?PnP?", 7)) {
                rs->dwEventState = rs->dwCurrentState & ~SCARD_STATE_CHANGED;
                continue;
            }
            section_t *reader = dev_find(d, "pcsc", rs->szReader);
            uint32_t state = !reader ? SCARD_STATE_UNKNOWN : pcsc_card_reachable(d, reader) ? SCARD_STATE_PRESENT : SCARD_STATE_EMPTY;
            rs->cbAtr = state == SCARD_STATE_PRESENT ? (uint32_t)card_atr(reader, rs->rgbAtr) : 0;
            uint32_t mask = SCARD_STATE_UNKNOWN | SCARD_STATE_EMPTY | SCARD_STATE_PRESENT;
            if ((rs->dwCurrentState & mask) != state) { state |= SCARD_STATE_CHANGED; changed = 1; }
            rs->dwEventState = state;
        }
        dev_free(d);
        if (changed) return SCARD_S_SUCCESS;
        if (contexts[c].cancelled) { contexts[c].cancelled = 0; return SCARD_E_CANCELLED; }
        clock_gettime(CLOCK_MONOTONIC, &now);
        long elapsed = (now.tv_sec - start.tv_sec) * 1000 + (now.tv_nsec - start.tv_nsec) / 1000000;
        if (timeout != 0xFFFFFFFFu && elapsed >= (long)timeout) return SCARD_E_TIMEOUT;
        usleep(50000);
    }
}
