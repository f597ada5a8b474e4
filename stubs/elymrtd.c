/* Stand-in for ElyMRTD.dll, the eMRTD chip library. The chip is the passport of a [passport PORT]
 * section lying on its reader ("present = 1"), reached through the PC/SC reader named by its
 * "pcsc" key. BAC and PACE succeed only with the key of the passport's MRZ (document number,
 * birth and expiry dates with their check digits), its CAN, PIN or PUK. */
#include "devices.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>

typedef int32_t BOOL32;

static struct {
    char reader[256];       /* PC/SC reader of the connected chip, "" when none */
    int access;             /* 0 none, 1 BAC, 2 PACE */
    int mrz_raw;
    unsigned char *dg1, *dg2;
    uint32_t dg1_len, dg2_len;
    int dv_set, terminal_set;
    unsigned char challenge[8];
    int challenge_given;
    int log_on, log_disabled;
} chip = { .mrz_raw = 1 };

static unsigned char test_pdo[256];
static uint32_t test_pdo_len;

static void log_line(const char *what)
{
    if (!chip.log_on || chip.log_disabled) return;
    devices_t *d = dev_load();
    char path[1100];
    snprintf(path, sizeof path, "%s/ElyMRTD.log", d->dir);
    dev_free(d);
    FILE *f = fopen(path, "a");
    if (f) { fprintf(f, "%s\n", what); fclose(f); }
}

/* ---- SHA-1 (FIPS 180-1), for the MRZ key in its hashed form and the stand-in signatures ---- */
static void sha1(const unsigned char *msg, size_t len, unsigned char out[20])
{
    uint32_t h[5] = { 0x67452301, 0xEFCDAB89, 0x98BADCFE, 0x10325476, 0xC3D2E1F0 };
    size_t total = ((len + 8) / 64 + 1) * 64;
    unsigned char *m = calloc(total, 1);
    memcpy(m, msg, len);
    m[len] = 0x80;
    for (int i = 0; i < 8; i++) m[total - 1 - i] = (unsigned char)((uint64_t)len * 8 >> (8 * i));
    for (size_t off = 0; off < total; off += 64) {
        uint32_t w[80], a = h[0], b = h[1], c = h[2], d = h[3], e = h[4];
        for (int i = 0; i < 16; i++) w[i] = (uint32_t)m[off + 4 * i] << 24 | m[off + 4 * i + 1] << 16 | m[off + 4 * i + 2] << 8 | m[off + 4 * i + 3];
        for (int i = 16; i < 80; i++) { uint32_t x = w[i - 3] ^ w[i - 8] ^ w[i - 14] ^ w[i - 16]; w[i] = x << 1 | x >> 31; }
        for (int i = 0; i < 80; i++) {
            uint32_t f, k;
            if (i < 20) { f = (b & c) | (~b & d); k = 0x5A827999; }
            else if (i < 40) { f = b ^ c ^ d; k = 0x6ED9EBA1; }
            else if (i < 60) { f = (b & c) | (b & d) | (c & d); k = 0x8F1BBCDC; }
            else { f = b ^ c ^ d; k = 0xCA62C1D6; }
            uint32_t t = (a << 5 | a >> 27) + f + e + k + w[i];
            e = d; d = c; c = b << 30 | b >> 2; b = a; a = t;
        }
        h[0] += a; h[1] += b; h[2] += c; h[3] += d; h[4] += e;
    }
    free(m);
    for (int i = 0; i < 20; i++) out[i] = (unsigned char)(h[i / 4] >> (24 - 8 * (i % 4)));
}

/* ---- the MRZ ---- */
static int check_digit(const char *s, int n)
{
    static const int weights[] = { 7, 3, 1 };
    int sum = 0;
    for (int i = 0; i < n; i++) {
        int v = isdigit((unsigned char)s[i]) ? s[i] - '0' : isupper((unsigned char)s[i]) ? s[i] - 'A' + 10 : 0;
        sum += v * weights[i % 3];
    }
    return '0' + sum % 10;
}

BOOL32 calculateChecksum(const char *data)
{
    int n = data ? (int)strlen(data) : 0;
    return n > 1 && check_digit(data, n - 1) == data[n - 1];
}

typedef struct { char line[3][64]; int lines; } mrz_t;

static int read_mrz(section_t *passport, mrz_t *mrz)
{
    const char *lines[3];
    mrz->lines = sec_get_all(passport, "mrz", lines, 3);
    for (int i = 0; i < 3; i++) snprintf(mrz->line[i], sizeof mrz->line[i], "%s", i < mrz->lines ? lines[i] : "");
    return mrz->lines;
}

/* Slice of the MRZ as text: fillers become spaces, runs fold, ends trimmed. */
static void slice(const char *line, int start, int len, char *out)
{
    int n = 0, l = (int)strlen(line);
    for (int i = start; i < start + len && i < l; i++) {
        char c = line[i] == '<' ? ' ' : line[i];
        if (c == ' ' && (n == 0 || out[n - 1] == ' ')) continue;
        out[n++] = c;
    }
    while (n > 0 && out[n - 1] == ' ') n--;
    out[n] = 0;
}

/* The DG1 fields of the three layouts: TD1 (3 x 30), TD2 (2 x 36) and TD3 (2 x 44). */
static int mrz_field(section_t *passport, const char *key, char *out)
{
    mrz_t m;
    if (!read_mrz(passport, &m)) return 0;
    int td1 = m.lines == 3, td3 = strlen(m.line[0]) == 44;
    const char *l1 = m.line[0], *l2 = m.line[1];
    const char *names = td1 ? m.line[2] : l1 + 5;
    out[0] = 0;
    if (!strcmp(key, "MRZString")) { snprintf(out, 200, "%s%s%s", l1, l2, m.line[2]); return 1; }
    if (!strcmp(key, "DocumentType")) slice(l1, 0, 2, out);
    else if (!strcmp(key, "IssuingState")) slice(l1, 2, 3, out);
    else if (!strcmp(key, "DocNum")) slice(td1 ? l1 : l2, td1 ? 5 : 0, 9, out);
    else if (!strcmp(key, "Nationality")) slice(l2, td1 ? 15 : 10, 3, out);
    else if (!strcmp(key, "BirthDate")) slice(l2, td1 ? 0 : 13, 6, out);
    else if (!strcmp(key, "Sex")) slice(l2, td1 ? 7 : 20, 1, out);
    else if (!strcmp(key, "ValidityDate")) slice(l2, td1 ? 8 : 21, 6, out);
    else if (!strcmp(key, "OptionalData") || !strcmp(key, "PersonalNumber")) slice(td1 ? l1 : l2, td1 ? 15 : 28, td1 ? 15 : td3 ? 14 : 7, out);
    else if (!strcmp(key, "Surname") || !strcmp(key, "Name")) {
        const char *sep = strstr(names, "<<");
        int whole = (int)strlen(names);
        if (!strcmp(key, "Surname")) slice(names, 0, sep ? (int)(sep - names) : whole, out);
        else if (sep) slice(sep + 2, 0, whole, out);
    }
    else return 0;
    return 1;
}

/* The MRZ information the chip keys are made from: number, birth and expiry dates, each with its
 * check digit computed here. */
static void mrz_information(section_t *passport, char *out)
{
    mrz_t m;
    out[0] = 0;
    if (!read_mrz(passport, &m) || m.lines < 2) return;
    int td1 = m.lines == 3;
    const char *number = td1 ? m.line[0] + 5 : m.line[1];
    const char *birth = td1 ? m.line[1] : m.line[1] + 13;
    const char *expiry = td1 ? m.line[1] + 8 : m.line[1] + 21;
    if (strlen(number) < 9 || strlen(birth) < 6 || strlen(expiry) < 6) return;
    sprintf(out, "%.9s%c%.6s%c%.6s%c", number, check_digit(number, 9), birth, check_digit(birth, 6), expiry, check_digit(expiry, 6));
}

/* ---- the connected chip ---- */
static section_t *connected(devices_t *d)
{
    if (!chip.reader[0]) return NULL;
    section_t *reader = dev_find(d, "pcsc", chip.reader);
    if (!pcsc_card_reachable(d, reader)) return NULL;
    return pcsc_passport(d, reader);
}

static section_t *opened(devices_t *d)
{
    return chip.access ? connected(d) : NULL;
}

static int accepts(section_t *passport, const char *protocol)
{
    const char *access = sec_get(passport, "access");
    return strstr(access ? access : "BAC", protocol) != NULL;
}

static int mrz_key_matches(section_t *passport, const char *pwd)
{
    char info[64], hex[41];
    unsigned char digest[20];
    mrz_information(passport, info);
    if (!info[0] || !pwd) return 0;
    if (chip.mrz_raw) return !strcmp(pwd, info);
    sha1((const unsigned char *)info, strlen(info), digest);
    for (int i = 0; i < 20; i++) sprintf(hex + 2 * i, "%02X", digest[i]);
    return !strcasecmp(pwd, hex);
}

static void reset_chip(void)
{
    chip.reader[0] = 0;
    chip.access = 0;
    chip.challenge_given = 0;
}

void init(void) { reset_chip(); }

int32_t connect(const char *reader_name)
{
    devices_t *d = dev_load();
    section_t *reader = dev_find(d, "pcsc", reader_name);
    int32_t rc = !reader ? -1 : !pcsc_card_reachable(d, reader) || !pcsc_passport(d, reader) ? -2 : 0;
    dev_free(d);
    snprintf(chip.reader, sizeof chip.reader, "%s", rc == 0 ? reader_name : "");
    chip.access = 0;
    chip.challenge_given = 0;
    log_line(rc == 0 ? "connect: ok" : "connect: failed");
    return rc;
}

void disconnect(void)
{
    reset_chip();
    log_line("disconnect");
}

void useMrzPwdAsRaw(uint32_t value) { chip.mrz_raw = value != 0; }

BOOL32 establishBAC(const char *mrz_infos)
{
    devices_t *d = dev_load();
    section_t *passport = connected(d);
    int ok = passport && accepts(passport, "BAC") && mrz_key_matches(passport, mrz_infos);
    dev_free(d);
    chip.access = ok ? 1 : 0;
    log_line(ok ? "BAC: ok" : "BAC: refused");
    return ok;
}

/* pwdType 1 MRZ, 2 CAN, 3 PIN, 4 PUK */
BOOL32 establishPACE(const char *pwd, int32_t type)
{
    static const char *keys[] = { NULL, NULL, "can", "pin", "puk" };
    devices_t *d = dev_load();
    section_t *passport = connected(d);
    int ok = 0;
    if (passport && accepts(passport, "PACE") && pwd) {
        if (type == 1) ok = mrz_key_matches(passport, pwd);
        else if (type >= 2 && type <= 4) { const char *v = sec_get(passport, keys[type]); ok = v && !strcmp(v, pwd); }
    }
    dev_free(d);
    chip.access = ok ? 2 : 0;
    log_line(ok ? "PACE: ok" : "PACE: refused");
    return ok;
}

/* PACE where the chip offers it, else BAC with the MRZ key. */
BOOL32 establishAccessControl(const char *pwd, int32_t type)
{
    devices_t *d = dev_load();
    section_t *passport = connected(d);
    int pace = passport && accepts(passport, "PACE");
    dev_free(d);
    if (pace) return establishPACE(pwd, type);
    return type == 1 && establishBAC(pwd);
}

int32_t getAppletType(void)
{
    devices_t *d = dev_load();
    section_t *passport = connected(d);
    int32_t type = sec_int(passport, "applet", chip.access == 2 ? 1 : 0);
    dev_free(d);
    return type;
}

/* ---- data groups and files ---- */
static int has_dg(section_t *passport, int n)
{
    const char *dgs = sec_get(passport, "dgs");
    char want[8];
    snprintf(want, sizeof want, "%d", n);
    for (const char *p = dgs; p && *p; ) {
        while (*p == ' ' || *p == ',') p++;
        size_t len = strcspn(p, " ,");
        if (len == strlen(want) && !strncmp(p, want, len)) return 1;
        p += len;
    }
    return 0;
}

static int32_t read_dg(int n)
{
    devices_t *d = dev_load();
    section_t *passport = opened(d);
    int32_t rc = passport && has_dg(passport, n) ? 0 : -1;
    dev_free(d);
    return rc;
}

#define READ_DG(n) int32_t readDG##n(void) { return read_dg(n); }
READ_DG(1) READ_DG(2) READ_DG(3) READ_DG(4) READ_DG(5) READ_DG(6) READ_DG(7) READ_DG(8) READ_DG(9)
READ_DG(10) READ_DG(11) READ_DG(12) READ_DG(13) READ_DG(14) READ_DG(15) READ_DG(16)
READ_DG(32) READ_DG(33) READ_DG(34)

/* Files before access control (ATR, DIR, CardAccess, CardSecurity) need only the connection. */
static BOOL32 read_ef(const char *name, int needs_access)
{
    devices_t *d = dev_load();
    section_t *passport = needs_access ? opened(d) : connected(d);
    char key[64];
    snprintf(key, sizeof key, "ef.%s", name);
    int ok = sec_get(passport, key) != NULL;
    dev_free(d);
    return ok;
}

BOOL32 readEF_ATR(void) { return read_ef("ATR", 0); }
BOOL32 readEF_DIR(void) { return read_ef("DIR", 0); }
BOOL32 readEF_CardAccess(void) { return read_ef("CardAccess", 0); }
BOOL32 readEF_CardSecurity(void) { return read_ef("CardSecurity", 0); }
BOOL32 readEF_COM(void) { return read_ef("COM", 1); }
BOOL32 readEF_CVCA(void) { return read_ef("CVCA", 1); }
BOOL32 readEF_SOd(void) { return read_ef("SOd", 1); }

/* Strings (UTF-16, size first, then fill): the DG1 fields come from the MRZ, the others from the
 * passport's key of the getter's name. Empty without access. */
static void string_getter(const char *key, uint16_t *data, uint32_t *len)
{
    devices_t *d = dev_load();
    section_t *passport = opened(d);
    char text[512] = "";
    if (passport && !mrz_field(passport, key, text)) {
        const char *v = sec_get(passport, key);
        snprintf(text, sizeof text, "%s", v ? v : "");
    }
    dev_free(d);
    fill_utf16(text, data, len);
}

#define STRING_GETTER(name) void get##name(uint16_t *data, uint32_t *len) { string_getter(#name, data, len); }
STRING_GETTER(Name) STRING_GETTER(Surname) STRING_GETTER(DocumentType) STRING_GETTER(IssuingState)
STRING_GETTER(DocNum) STRING_GETTER(Nationality) STRING_GETTER(BirthDate) STRING_GETTER(Sex)
STRING_GETTER(ValidityDate) STRING_GETTER(OptionalData) STRING_GETTER(PersonalNumber) STRING_GETTER(MRZString)
STRING_GETTER(FullName) STRING_GETTER(PersonalNumberDg11) STRING_GETTER(FullBirthDate) STRING_GETTER(BirthPlace)
STRING_GETTER(Residence) STRING_GETTER(PhoneNumber) STRING_GETTER(Profession) STRING_GETTER(Title)
STRING_GETTER(PersonalSummary) STRING_GETTER(OtherValidTdNumbers) STRING_GETTER(CustodyInfo)
STRING_GETTER(DeliveryDate) STRING_GETTER(IssuingAuthority) STRING_GETTER(EndorsementsAndObservations)
STRING_GETTER(TaxExitRequirements) STRING_GETTER(DocPersoDateAndTime) STRING_GETTER(SerNumOfPersoSystem)
STRING_GETTER(OptionalDetails) STRING_GETTER(FamilyName) STRING_GETTER(GivenNames) STRING_GETTER(IssuingDate)
STRING_GETTER(ExpiryDate) STRING_GETTER(IssuingCountry) STRING_GETTER(LicenceNumber)

/* Bytes (size first, then fill): a key naming a file beside the device file, or hex. */
static void byte_getter(const char *key, int from_file, unsigned char *data, uint32_t *len)
{
    devices_t *d = dev_load();
    section_t *passport = opened(d);
    const char *v = sec_get(passport, key);
    unsigned char *bytes = NULL;
    int n = 0;
    if (v && from_file) n = read_file(d, v, &bytes);
    else if (v) { n = hex_parse(v, NULL, 0); bytes = malloc(n + 1); hex_parse(v, bytes, n); }
    dev_free(d);
    fill_bytes(bytes, n > 0 ? n : 0, data, len);
    free(bytes);
}

#define FILE_GETTER(fn, key) void fn(unsigned char *data, uint32_t *len) { byte_getter(key, 1, data, len); }
#define HEX_GETTER(fn, key) void fn(unsigned char *data, uint32_t *len) { byte_getter(key, 0, data, len); }
FILE_GETTER(getPhoto, "photo") FILE_GETTER(getSignature, "signature")
FILE_GETTER(getDocFrontImageData, "DocFrontImageData") FILE_GETTER(getDocRearImageData, "DocRearImageData")
FILE_GETTER(getProofOfCitizenshipData, "ProofOfCitizenshipData")
HEX_GETTER(getEFAtr, "ef.ATR") HEX_GETTER(getEFDir, "ef.DIR") HEX_GETTER(getEFCardAccess, "ef.CardAccess")
HEX_GETTER(getEFCardSecurity, "ef.CardSecurity") HEX_GETTER(getEFCom, "ef.COM") HEX_GETTER(getEFCVCA, "ef.CVCA")
HEX_GETTER(getEFSOd, "ef.SOd")
HEX_GETTER(getEFSodDocSignerCertf, "DocSignerCert") HEX_GETTER(getEFSodDocSignerCertfIssuerName, "DocSignerCertIssuerName")
HEX_GETTER(getEFSodDocSignerCertfIssuerUniqueId, "DocSignerCertIssuerUniqueId")
HEX_GETTER(getEFSodDocSignerCertfSerialNumber, "DocSignerCertSerialNumber")

/* Categories: text with each field ended by ';' (0x3B), six fields a category. */
void getCategories(unsigned char *data, uint32_t *len)
{
    devices_t *d = dev_load();
    const char *v = sec_get(opened(d), "categories");
    char text[2048];
    snprintf(text, sizeof text, "%s", v ? v : "");
    dev_free(d);
    fill_bytes((const unsigned char *)text, (uint32_t)strlen(text), data, len);
}

/* Data groups as raw bytes: "dgN = hex"; DG1 without one is built from the MRZ (61 / 5F1F). */
static void dg_getter(int n, unsigned char *data, uint32_t *len)
{
    char key[16];
    snprintf(key, sizeof key, "dg%d", n);
    if ((n == 1 && chip.dg1) || (n == 2 && chip.dg2)) {
        fill_bytes(n == 1 ? chip.dg1 : chip.dg2, n == 1 ? chip.dg1_len : chip.dg2_len, data, len);
        return;
    }
    devices_t *d = dev_load();
    section_t *passport = opened(d);
    char mrz[200];
    int built = n == 1 && passport && !sec_get(passport, key) && mrz_field(passport, "MRZString", mrz);
    dev_free(d);
    if (!built) { byte_getter(key, 0, data, len); return; }
    unsigned char tlv[256];
    int m = (int)strlen(mrz);
    tlv[0] = 0x61; tlv[1] = (unsigned char)(m + 3); tlv[2] = 0x5F; tlv[3] = 0x1F; tlv[4] = (unsigned char)m;
    memcpy(tlv + 5, mrz, m);
    fill_bytes(tlv, m + 5, data, len);
}

#define DG_GETTER(n) void getDG##n(unsigned char *data, uint32_t *len) { dg_getter(n, data, len); }
DG_GETTER(1) DG_GETTER(2) DG_GETTER(3) DG_GETTER(4) DG_GETTER(5) DG_GETTER(6) DG_GETTER(7) DG_GETTER(8)
DG_GETTER(9) DG_GETTER(10) DG_GETTER(11) DG_GETTER(12) DG_GETTER(13) DG_GETTER(14) DG_GETTER(15)
DG_GETTER(16) DG_GETTER(32) DG_GETTER(33) DG_GETTER(34)

static void keep(unsigned char **dst, uint32_t *dst_len, const unsigned char *src, uint32_t n)
{
    free(*dst);
    *dst = malloc(n ? n : 1);
    memcpy(*dst, src, n);
    *dst_len = n;
}

/* DG1 comes without its length: the TLV's own length byte gives it. */
void setDG1(const unsigned char *data) { if (data) keep(&chip.dg1, &chip.dg1_len, data, data[1] + 2u); }
void setDG2(const unsigned char *data, uint32_t len) { if (data) keep(&chip.dg2, &chip.dg2_len, data, len); }

/* ---- biometric templates: "finger", "iris" and "face" = HEADER : DATA in hex ---- */
static const char *template_kinds[] = { "finger", "iris", "face" };

static void templates(int kind, uintptr_t *handles, uint32_t *count)
{
    devices_t *d = dev_load();
    const char *lines[64];
    uint32_t n = (uint32_t)sec_get_all(opened(d), template_kinds[kind], lines, 64);
    dev_free(d);
    for (uint32_t i = 0; handles && i < n && i < *count; i++) handles[i] = (uintptr_t)(kind << 8 | i) + 1;
    *count = n;
}

void getFingersBiometricsTemplates(uintptr_t *handles, uint32_t *count) { templates(0, handles, count); }
void getIrisBiometricsTemplates(uintptr_t *handles, uint32_t *count) { templates(1, handles, count); }
void getFacialTemplates(uintptr_t *handles, uint32_t *count) { templates(2, handles, count); }

static void template_part(uintptr_t handle, int data_part, unsigned char *out, uint32_t *len)
{
    int kind = (int)((handle - 1) >> 8), index = (int)((handle - 1) & 0xFF);
    devices_t *d = dev_load();
    const char *lines[64];
    int n = kind >= 0 && kind < 3 ? sec_get_all(opened(d), template_kinds[kind], lines, 64) : 0;
    unsigned char bytes[4096];
    int m = 0;
    if (index < n) {
        const char *colon = strchr(lines[index], ':');
        char header[2048] = "";
        if (colon) snprintf(header, sizeof header, "%.*s", (int)(colon - lines[index]), lines[index]);
        m = hex_parse(data_part ? (colon ? colon + 1 : "") : header, bytes, sizeof bytes);
    }
    dev_free(d);
    fill_bytes(bytes, m, out, len);
}

void getBiometricTemplateHeader(uintptr_t handle, unsigned char *header, uint32_t *len) { template_part(handle, 0, header, len); }
void getBiometricTemplateData(uintptr_t handle, unsigned char *data, uint32_t *len) { template_part(handle, 1, data, len); }

/* ---- authentication: outcomes "pa" (a PA_RETURN_CODES value), "aa", "ca" and "ta" (1 or 0) ---- */
static int outcome(const char *key, int def)
{
    devices_t *d = dev_load();
    section_t *passport = opened(d);
    int v = passport ? sec_int(passport, key, def) : -1;
    dev_free(d);
    return v;
}

static int file_exists(const char *path)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    if (f) fclose(f);
    return f != NULL;
}

#define PA_FAILED 0x00
#define PA_ERR_FILE_READ 0x0f

int32_t passiveAuthenticationNoChain(void)
{
    int v = outcome("pa", 1);
    return v < 0 ? PA_FAILED : v;
}

int32_t passiveAuthenticationWithCSCA(const char *csca)
{
    return file_exists(csca) ? passiveAuthenticationNoChain() : PA_ERR_FILE_READ;
}

int32_t passiveAuthentication(const char *csca, const char *dsca)
{
    return file_exists(dsca) ? passiveAuthenticationWithCSCA(csca) : PA_ERR_FILE_READ;
}

BOOL32 activeAuthentication(void) { return outcome("aa", 1) == 1; }
BOOL32 chipAuthentication(void) { return outcome("ca", 1) == 1; }

BOOL32 terminalAuthentication(const char *dv, const char *is, const char *ispk)
{
    return file_exists(dv) && file_exists(is) && file_exists(ispk) && outcome("ta", 1) == 1;
}

BOOL32 setDvCertificate(const unsigned char *data, uint32_t len) { chip.dv_set = data && len > 0; return chip.dv_set; }
BOOL32 setTerminalCertificate(const unsigned char *data, uint32_t len) { chip.terminal_set = data && len > 0; return chip.terminal_set; }
BOOL32 verifyCertificateChain(void) { return chip.dv_set && chip.terminal_set && outcome("ta", 1) == 1; }

/* The challenge the terminal signs for external terminal authentication; it stays the same until
 * it is used or the chip is disconnected. */
BOOL32 getTerminalDataToBeSigned(unsigned char *data, uint32_t *len)
{
    if (outcome("ta", 1) < 0) { *len = 0; return 0; }
    if (!chip.challenge_given) {
        for (int i = 0; i < 8; i++) chip.challenge[i] = (unsigned char)rand();
        chip.challenge_given = 1;
    }
    fill_bytes(chip.challenge, 8, data, len);
    return 1;
}

/* The stand-in's signature: SHA-1 over the private key file's bytes followed by the data. */
static int sign(devices_t *d, const char *key_file, const unsigned char *plain, uint32_t n, unsigned char out[20])
{
    unsigned char *key;
    int k = read_file(d, key_file, &key);
    if (k < 0) return 0;
    unsigned char *all = malloc(k + n + 1);
    memcpy(all, key, k);
    memcpy(all + k, plain, n);
    sha1(all, k + n, out);
    free(all);
    free(key);
    return 1;
}

BOOL32 test_getsigned_data(const unsigned char *plain, uint32_t plain_len, const char *ispk, unsigned char *data, uint32_t *len)
{
    devices_t *d = dev_load();
    unsigned char signature[20];
    int ok = sign(d, ispk, plain, plain_len, signature);
    dev_free(d);
    if (!ok) { *len = 0; return 0; }
    fill_bytes(signature, 20, data, len);
    return 1;
}

/* Succeeds when the signature is the challenge signed with the passport's "ispk" key file. */
BOOL32 externalTerminalAuthentication(const unsigned char *signature, uint32_t len)
{
    devices_t *d = dev_load();
    section_t *passport = opened(d);
    unsigned char expected[20];
    int ok = passport && chip.challenge_given && sec_int(passport, "ta", 1) == 1
        && sign(d, sec_get(passport, "ispk"), chip.challenge, 8, expected) && len == 20 && !memcmp(signature, expected, 20);
    dev_free(d);
    chip.challenge_given = 0;
    return ok;
}

/* The stand-in answers every APDU format alike. */
void setApduFormat(uint32_t type) { }

/* Country names from the [countries] section: "CODE = Name". The code comes as three bytes. */
void getCountryNameL(const unsigned char *code, uint16_t *data, uint32_t *len)
{
    char key[4] = { 0 };
    if (code) memcpy(key, code, 3);
    devices_t *d = dev_load();
    const char *name = sec_get(dev_find(d, "countries", ""), key);
    char text[256];
    snprintf(text, sizeof text, "%s", name ? name : "");
    dev_free(d);
    fill_utf16(text, data, len);
}

/* The test PDO: class and subclass pairs as stored, oldest first; init clears it. */
void storeEmrtdTestPdo(const unsigned char *data, uint32_t len)
{
    if (test_pdo_len + len > sizeof test_pdo) test_pdo_len = 0;
    memcpy(test_pdo + test_pdo_len, data, len);
    test_pdo_len += len;
}

void getEmrtdTestPdo(unsigned char *data, uint32_t *len) { fill_bytes(test_pdo, test_pdo_len, data, len); }

/* The antenna that reaches the connected chip: 0 front, 1 back, 2 none. */
void getSelectAntenna(unsigned char *data, uint32_t *len)
{
    devices_t *d = dev_load();
    section_t *reader = connected(d) ? dev_find(d, "pcsc", chip.reader) : NULL;
    const char *antenna = sec_get(reader, "antenna");
    unsigned char value = !reader ? 2 : antenna && !strcmp(antenna, "back") ? 1 : 0;
    dev_free(d);
    if (len) fill_bytes(&value, 1, data, len);
}

void logInit(void) { chip.log_on = 1; }
void logEnd(void) { chip.log_on = 0; }
void logEnable(void) { chip.log_disabled = 0; }
void logDisable(void) { chip.log_disabled = 1; }
