/*
 * stubs/prileren/prileren.c - a small working replacement of the native PRILEREN message layer.
 *
 * The maker's native library cannot be had. This file gives PRILEREN.CCF (001) what its
 * [DllImport("prileren")] declarations call: hashes of typed values by key, datasets of rows and
 * columns with a cursor, and a message invoker that sends a request hash to the licensing server
 * and fills the response hash from its answer. It is built for i386 as libprileren.so and lies
 * beside the assemblies.
 *
 * Strings: keys and values are kept as UTF-8. A key or value that arrives as UTF-16 (the "w"
 * functions) is converted, so one hash holds one key whatever its encoding. String getters hand
 * out UTF-16 copies that live as long as the value. Ints are kept as decimal text.
 *
 * Lifetime: hashes and datasets are reference counted. _new gives the caller one reference, and
 * so do _get_hash, _get_dataset and _fetch_cols; _free gives one back. A hash or dataset that is
 * added to a hash is held by that hash as well.
 *
 * Wire format between this invoker and stubs/srm-server (plain HTTP/1.0 on the host and port of
 * the invoker's URL, whatever its scheme):
 *   request:  POST /<Service>/<Method> (CallMethod: POST /<Method>; login: POST /Login; logout:
 *             POST /Logout), header "SessionIdentifier: <id>" once logged in, body = a hash.
 *   response: "200" with body = a hash. Its "Status" is the server's number: "0" is success,
 *             any other number is a server error (the invoker returns SRM_INVOKER_SERVER_ERROR
 *             and leaves "Status" in the response hash; on /Login it returns
 *             SRM_INVOKER_LOGIN_FAILED, and the login answer carries "SessionIdentifier").
 *             "401" means no valid session, "403" on /Login a locked user.
 *   values:   s<len>:<utf-8 bytes>   a string        n   a null string
 *             b<len>:<bytes>         binary data
 *             h<count>:              a hash, then <count> pairs of a key (an s value) and a value
 *             d<cols>,<rows>:        a dataset, then <cols> column names (s values), then
 *                                    <rows>*<cols> cells (s or n values), row after row
 *   A body is one h value.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>
#include <sys/time.h>

#define EXPORT __attribute__((visibility("default")))

enum { T_STRING = 1, T_HASH = 2, T_DATASET = 3, T_BINARY = 4 };

typedef struct PHash PHash;
typedef struct PDataSet PDataSet;

typedef struct {
    int type;
    char *s;            /* T_STRING: UTF-8 text, NULL for a null value */
    uint16_t *w;        /* UTF-16 copy, made when first asked for */
    unsigned char *bin; /* T_BINARY */
    uint32_t size;
    PHash *h;
    PDataSet *ds;
} PValue;

typedef struct {
    char *key;
    uint16_t *wkey;
    PValue v;
} PEntry;

struct PHash {
    int refs;
    uint32_t n, cap;
    PEntry *e;
};

struct PDataSet {
    int refs;
    uint32_t ncols;
    char **cols;
    uint32_t ncells, cap;
    char **cells;
    uint16_t **wcells;
    uint32_t cur;
    PHash *colhash;
};

/* ---------------------------------------------------------------- text */

static char *dupn(const char *s, size_t n)
{
    char *d = malloc(n + 1);
    memcpy(d, s, n);
    d[n] = 0;
    return d;
}

static char *utf16_to_utf8(const uint16_t *w)
{
    size_t n = 0, i, o = 0;
    char *s;
    if (!w) return NULL;
    while (w[n]) n++;
    s = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = w[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && w[i + 1] >= 0xDC00 && w[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (w[i + 1] - 0xDC00);
            i++;
        }
        if (c < 0x80) s[o++] = (char)c;
        else if (c < 0x800) { s[o++] = (char)(0xC0 | (c >> 6)); s[o++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) {
            s[o++] = (char)(0xE0 | (c >> 12)); s[o++] = (char)(0x80 | ((c >> 6) & 0x3F));
            s[o++] = (char)(0x80 | (c & 0x3F));
        } else {
            s[o++] = (char)(0xF0 | (c >> 18)); s[o++] = (char)(0x80 | ((c >> 12) & 0x3F));
            s[o++] = (char)(0x80 | ((c >> 6) & 0x3F)); s[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    s[o] = 0;
    return s;
}

static uint16_t *utf8_to_utf16(const char *s)
{
    size_t n, i = 0, o = 0;
    uint16_t *w;
    if (!s) return NULL;
    n = strlen(s);
    w = malloc((n + 1) * sizeof(uint16_t));
    while (i < n) {
        unsigned char c = (unsigned char)s[i];
        uint32_t cp;
        int more;
        if (c < 0x80) { cp = c; more = 0; }
        else if ((c & 0xE0) == 0xC0) { cp = c & 0x1F; more = 1; }
        else if ((c & 0xF0) == 0xE0) { cp = c & 0x0F; more = 2; }
        else { cp = c & 0x07; more = 3; }
        i++;
        while (more-- > 0 && i < n) cp = (cp << 6) | ((unsigned char)s[i++] & 0x3F);
        if (cp >= 0x10000) {
            cp -= 0x10000;
            w[o++] = (uint16_t)(0xD800 + (cp >> 10));
            w[o++] = (uint16_t)(0xDC00 + (cp & 0x3FF));
        } else {
            w[o++] = (uint16_t)cp;
        }
    }
    w[o] = 0;
    return w;
}

static int parse_int(const char *s, long long *out)
{
    char *end;
    if (!s || !*s) return 0;
    *out = strtoll(s, &end, 10);
    return *end == 0;
}

/* ---------------------------------------------------------------- hash */

static void value_clear(PValue *v);
static void dataset_release(PDataSet *ds);

static PHash *hash_new(void)
{
    PHash *h = calloc(1, sizeof(PHash));
    h->refs = 1;
    return h;
}

static void hash_clear(PHash *h)
{
    uint32_t i;
    for (i = 0; i < h->n; i++) {
        free(h->e[i].key);
        free(h->e[i].wkey);
        value_clear(&h->e[i].v);
    }
    h->n = 0;
}

static void hash_release(PHash *h)
{
    if (h && __atomic_sub_fetch(&h->refs, 1, __ATOMIC_ACQ_REL) == 0) {
        hash_clear(h);
        free(h->e);
        free(h);
    }
}

static void value_clear(PValue *v)
{
    free(v->s);
    free(v->w);
    free(v->bin);
    if (v->h) hash_release(v->h);
    if (v->ds) dataset_release(v->ds);
    memset(v, 0, sizeof(PValue));
}

static PEntry *hash_find(PHash *h, const char *key)
{
    uint32_t i;
    if (!h || !key) return NULL;
    for (i = 0; i < h->n; i++)
        if (strcmp(h->e[i].key, key) == 0) return &h->e[i];
    return NULL;
}

/* An existing key is overwritten; the key is taken over by the hash. */
static PValue *hash_put(PHash *h, char *key)
{
    PEntry *e = hash_find(h, key);
    if (e) {
        free(key);
        value_clear(&e->v);
        return &e->v;
    }
    if (h->n == h->cap) {
        h->cap = h->cap ? h->cap * 2 : 8;
        h->e = realloc(h->e, h->cap * sizeof(PEntry));
    }
    e = &h->e[h->n++];
    memset(e, 0, sizeof(PEntry));
    e->key = key;
    return &e->v;
}

static void hash_put_string(PHash *h, char *key, char *value)
{
    PValue *v = hash_put(h, key);
    v->type = T_STRING;
    v->s = value;
}

static PHash *hash_copy(PHash *src)
{
    PHash *h = hash_new();
    uint32_t i;
    for (i = 0; i < src->n; i++) {
        PValue *s = &src->e[i].v, *d = hash_put(h, strdup(src->e[i].key));
        d->type = s->type;
        if (s->s) d->s = strdup(s->s);
        if (s->bin) { d->bin = malloc(s->size ? s->size : 1); memcpy(d->bin, s->bin, s->size); }
        d->size = s->size;
        if (s->h) d->h = hash_copy(s->h);
        if (s->ds) { d->ds = s->ds; __atomic_add_fetch(&s->ds->refs, 1, __ATOMIC_ACQ_REL); }
    }
    return h;
}

static const char *hash_string(PHash *h, const char *key)
{
    PEntry *e = hash_find(h, key);
    return (e && e->v.type == T_STRING) ? e->v.s : NULL;
}

static int32_t text_to_int(const char *s)
{
    long long v;
    if (!parse_int(s, &v) || v > INT32_MAX || v < INT32_MIN) return INT32_MAX;
    return (int32_t)v;
}

static uint32_t text_to_uint(const char *s)
{
    long long v;
    if (!parse_int(s, &v) || v > UINT32_MAX || v < INT32_MIN) return UINT32_MAX;
    return (uint32_t)v;
}

EXPORT void *PrilerenHash_new(void) { return hash_new(); }

EXPORT void PrilerenHash_free(void *h) { hash_release(h); }

EXPORT void PrilerenHash_add_binary(void *h, const char *key, void *data, uint32_t size)
{
    PValue *v = hash_put(h, strdup(key));
    v->type = T_BINARY;
    v->bin = malloc(size ? size : 1);
    memcpy(v->bin, data, size);
    v->size = size;
}

EXPORT void PrilerenHash_add_hash(void *h, const char *key, void *value)
{
    PValue *v = hash_put(h, strdup(key));
    v->type = T_HASH;
    v->h = hash_copy(value);
}

EXPORT void PrilerenHash_add_dataset(void *h, const char *key, void *ds)
{
    PValue *v = hash_put(h, strdup(key));
    v->type = T_DATASET;
    v->ds = ds;
    __atomic_add_fetch(&v->ds->refs, 1, __ATOMIC_ACQ_REL);
}

EXPORT void PrilerenHash_add_int(void *h, const char *key, int32_t value)
{
    char buf[16];
    snprintf(buf, sizeof buf, "%d", value);
    hash_put_string(h, strdup(key), strdup(buf));
}

EXPORT void PrilerenHash_addw(void *h, const uint16_t *key, const uint16_t *value)
{
    hash_put_string(h, utf16_to_utf8(key), utf16_to_utf8(value));
}

EXPORT void PrilerenHash_clear(void *h) { hash_clear(h); }

EXPORT uint32_t PrilerenHash_count(void *h) { return ((PHash *)h)->n; }

EXPORT int32_t PrilerenHash_exists(void *h, const char *key) { return hash_find(h, key) != NULL; }

EXPORT int32_t PrilerenHash_get_value_type(void *h, const char *key)
{
    PEntry *e = hash_find(h, key);
    return (e && e->v.type != T_BINARY) ? e->v.type : 0;
}

EXPORT void *PrilerenHash_get_hash(void *h, const char *key)
{
    PEntry *e = hash_find(h, key);
    if (!e || e->v.type != T_HASH) return NULL;
    __atomic_add_fetch(&e->v.h->refs, 1, __ATOMIC_ACQ_REL);
    return e->v.h;
}

EXPORT void *PrilerenHash_get_dataset(void *h, const char *key)
{
    PEntry *e = hash_find(h, key);
    if (!e || e->v.type != T_DATASET) return NULL;
    __atomic_add_fetch(&e->v.ds->refs, 1, __ATOMIC_ACQ_REL);
    return e->v.ds;
}

EXPORT int32_t PrilerenHash_get_int(void *h, const char *key) { return text_to_int(hash_string(h, key)); }

EXPORT uint32_t PrilerenHash_get_uint(void *h, const char *key) { return text_to_uint(hash_string(h, key)); }

EXPORT const uint16_t *PrilerenHash_getw(void *h, const uint16_t *key)
{
    char *k = utf16_to_utf8(key);
    PEntry *e = hash_find(h, k);
    free(k);
    if (!e || e->v.type != T_STRING || !e->v.s) return NULL;
    if (!e->v.w) e->v.w = utf8_to_utf16(e->v.s);
    return e->v.w;
}

EXPORT const void *PrilerenHash_get_binary(void *h, const char *key, uint32_t *size)
{
    PEntry *e = hash_find(h, key);
    *size = 0;
    if (!e) return NULL;
    if (e->v.type == T_BINARY) { *size = e->v.size; return e->v.bin; }
    if (e->v.type == T_STRING && e->v.s) { *size = (uint32_t)strlen(e->v.s); return e->v.s; }
    return NULL;
}

EXPORT const uint16_t *PrilerenHash_get_keyw(void *h, uint32_t index)
{
    PHash *p = h;
    if (index >= p->n) return NULL;
    if (!p->e[index].wkey) p->e[index].wkey = utf8_to_utf16(p->e[index].key);
    return p->e[index].wkey;
}

/* ---------------------------------------------------------------- dataset */

static PDataSet *dataset_alloc(uint32_t ncols)
{
    PDataSet *ds = calloc(1, sizeof(PDataSet));
    ds->refs = 1;
    ds->ncols = ncols;
    ds->cols = calloc(ncols ? ncols : 1, sizeof(char *));
    return ds;
}

static void dataset_add(PDataSet *ds, char *cell)
{
    if (ds->ncells == ds->cap) {
        ds->cap = ds->cap ? ds->cap * 2 : 16;
        ds->cells = realloc(ds->cells, ds->cap * sizeof(char *));
        ds->wcells = realloc(ds->wcells, ds->cap * sizeof(uint16_t *));
    }
    ds->wcells[ds->ncells] = NULL;
    ds->cells[ds->ncells++] = cell;
}

static void dataset_release(PDataSet *ds)
{
    uint32_t i;
    if (!ds || __atomic_sub_fetch(&ds->refs, 1, __ATOMIC_ACQ_REL) != 0) return;
    for (i = 0; i < ds->ncols; i++) free(ds->cols[i]);
    for (i = 0; i < ds->ncells; i++) { free(ds->cells[i]); free(ds->wcells[i]); }
    free(ds->cols); free(ds->cells); free(ds->wcells);
    if (ds->colhash) hash_release(ds->colhash);
    free(ds);
}

static uint32_t dataset_rows(PDataSet *ds) { return ds->ncols ? ds->ncells / ds->ncols : 0; }

/* The cell of the current row in the named column, or NULL. */
static char **dataset_cell(PDataSet *ds, const char *col, uint32_t *index)
{
    uint32_t c;
    if (!col || ds->cur >= dataset_rows(ds)) return NULL;
    for (c = 0; c < ds->ncols; c++) {
        if (ds->cols[c] && strcmp(ds->cols[c], col) == 0) {
            *index = ds->cur * ds->ncols + c;
            return &ds->cells[*index];
        }
    }
    return NULL;
}

/* The columns are copied from a hash of column name -> 0-based index. */
EXPORT void *PrilerenDataSet_new(void *cols)
{
    PHash *h = cols;
    uint32_t i, n = 0;
    PDataSet *ds;
    for (i = 0; i < h->n; i++) {
        int32_t idx = text_to_int(h->e[i].v.s);
        if (idx != INT32_MAX && idx >= 0 && (uint32_t)idx + 1 > n) n = (uint32_t)idx + 1;
    }
    ds = dataset_alloc(n);
    for (i = 0; i < h->n; i++) {
        int32_t idx = text_to_int(h->e[i].v.s);
        if (idx != INT32_MAX && idx >= 0 && !ds->cols[idx]) ds->cols[idx] = strdup(h->e[i].key);
    }
    return ds;
}

EXPORT void PrilerenDataSet_addw(void *ds, const uint16_t *cell) { dataset_add(ds, utf16_to_utf8(cell)); }

EXPORT void PrilerenDataSet_free(void *ds) { dataset_release(ds); }

EXPORT uint32_t PrilerenDataSet_rows(void *ds) { return dataset_rows(ds); }

EXPORT uint32_t PrilerenDataSet_cols(void *ds) { return ((PDataSet *)ds)->ncols; }

EXPORT int32_t PrilerenDataSet_eof(void *ds) { return ((PDataSet *)ds)->cur >= dataset_rows(ds); }

EXPORT int32_t PrilerenDataSet_move_next(void *p)
{
    PDataSet *ds = p;
    if (ds->cur < dataset_rows(ds)) ds->cur++;
    return ds->cur < dataset_rows(ds);
}

EXPORT int32_t PrilerenDataSet_get_int(void *ds, const char *col)
{
    uint32_t i;
    char **cell = dataset_cell(ds, col, &i);
    return cell ? text_to_int(*cell) : INT32_MAX;
}

EXPORT uint32_t PrilerenDataSet_get_uint(void *ds, const char *col)
{
    uint32_t i;
    char **cell = dataset_cell(ds, col, &i);
    return cell ? text_to_uint(*cell) : UINT32_MAX;
}

EXPORT const uint16_t *PrilerenDataSet_getw(void *p, const uint16_t *col)
{
    PDataSet *ds = p;
    uint32_t i;
    char *c = utf16_to_utf8(col);
    char **cell = dataset_cell(ds, c, &i);
    free(c);
    if (!cell || !*cell) return NULL;
    if (!ds->wcells[i]) ds->wcells[i] = utf8_to_utf16(*cell);
    return ds->wcells[i];
}

/* A hash of column name -> 0-based position, in column order. */
EXPORT void *PrilerenDataSet_fetch_cols(void *p)
{
    PDataSet *ds = p;
    uint32_t c;
    if (!ds->colhash) {
        ds->colhash = hash_new();
        for (c = 0; c < ds->ncols; c++) {
            char buf[16];
            snprintf(buf, sizeof buf, "%u", c);
            hash_put_string(ds->colhash, strdup(ds->cols[c] ? ds->cols[c] : ""), strdup(buf));
        }
    }
    __atomic_add_fetch(&ds->colhash->refs, 1, __ATOMIC_ACQ_REL);
    return ds->colhash;
}

/* ---------------------------------------------------------------- wire format */

typedef struct { char *p; size_t n, cap; } Buf;

static void put(Buf *b, const void *data, size_t n)
{
    if (b->n + n + 1 > b->cap) {
        b->cap = (b->n + n + 1) * 2;
        b->p = realloc(b->p, b->cap);
    }
    memcpy(b->p + b->n, data, n);
    b->n += n;
}

static void put_text(Buf *b, char tag, const char *s, size_t n)
{
    char head[24];
    if (!s) { put(b, "n", 1); return; }
    snprintf(head, sizeof head, "%c%zu:", tag, n);
    put(b, head, strlen(head));
    put(b, s, n);
}

static void encode_hash(Buf *b, PHash *h);

static void encode_dataset(Buf *b, PDataSet *ds)
{
    char head[32];
    uint32_t i, rows = dataset_rows(ds);
    snprintf(head, sizeof head, "d%u,%u:", ds->ncols, rows);
    put(b, head, strlen(head));
    for (i = 0; i < ds->ncols; i++) put_text(b, 's', ds->cols[i] ? ds->cols[i] : "", strlen(ds->cols[i] ? ds->cols[i] : ""));
    for (i = 0; i < rows * ds->ncols; i++) put_text(b, 's', ds->cells[i], ds->cells[i] ? strlen(ds->cells[i]) : 0);
}

static void encode_hash(Buf *b, PHash *h)
{
    char head[24];
    uint32_t i;
    snprintf(head, sizeof head, "h%u:", h->n);
    put(b, head, strlen(head));
    for (i = 0; i < h->n; i++) {
        PValue *v = &h->e[i].v;
        put_text(b, 's', h->e[i].key, strlen(h->e[i].key));
        if (v->type == T_STRING) put_text(b, 's', v->s, v->s ? strlen(v->s) : 0);
        else if (v->type == T_BINARY) put_text(b, 'b', (char *)v->bin, v->size);
        else if (v->type == T_HASH) encode_hash(b, v->h);
        else encode_dataset(b, v->ds);
    }
}

typedef struct { const char *p, *end; } Reader;

/* Reads "<number><stop>" and returns 0 on a malformed number. */
static int read_number(Reader *r, char stop, size_t *out)
{
    size_t v = 0;
    int digits = 0;
    while (r->p < r->end && *r->p >= '0' && *r->p <= '9') { v = v * 10 + (size_t)(*r->p++ - '0'); digits++; }
    if (!digits || r->p >= r->end || *r->p != stop) return 0;
    r->p++;
    *out = v;
    return 1;
}

/* Reads an s, b or n value: *out is NULL for n. */
static int read_text(Reader *r, char **out, size_t *len)
{
    char tag;
    if (r->p >= r->end) return 0;
    tag = *r->p++;
    if (tag == 'n') { *out = NULL; *len = 0; return 1; }
    if ((tag != 's' && tag != 'b') || !read_number(r, ':', len) || (size_t)(r->end - r->p) < *len) return 0;
    *out = dupn(r->p, *len);
    r->p += *len;
    return 1;
}

static int decode_hash_into(Reader *r, PHash *h);

static int decode_value(Reader *r, PValue *v)
{
    size_t a, b, i;
    if (r->p >= r->end) return 0;
    if (*r->p == 'h') {
        r->p++;
        v->type = T_HASH;
        v->h = hash_new();
        return decode_hash_into(r, v->h);
    }
    if (*r->p == 'd') {
        r->p++;
        if (!read_number(r, ',', &a) || !read_number(r, ':', &b)) return 0;
        v->type = T_DATASET;
        v->ds = dataset_alloc((uint32_t)a);
        for (i = 0; i < a; i++) { size_t l; if (!read_text(r, &v->ds->cols[i], &l)) return 0; }
        for (i = 0; i < a * b; i++) {
            char *cell; size_t l;
            if (!read_text(r, &cell, &l)) return 0;
            dataset_add(v->ds, cell);
        }
        return 1;
    }
    if (*r->p == 'b') {
        char *data;
        if (!read_text(r, &data, &a)) return 0;
        v->type = T_BINARY;
        v->bin = (unsigned char *)data;
        v->size = (uint32_t)a;
        return 1;
    }
    v->type = T_STRING;
    return read_text(r, &v->s, &a);
}

/* Reads "<count>:" and the pairs that follow into h. */
static int decode_hash_into(Reader *r, PHash *h)
{
    size_t n, i, l;
    if (!read_number(r, ':', &n)) return 0;
    for (i = 0; i < n; i++) {
        char *key;
        PValue tmp;
        if (!read_text(r, &key, &l) || !key) return 0;
        memset(&tmp, 0, sizeof tmp);
        if (!decode_value(r, &tmp)) { free(key); value_clear(&tmp); return 0; }
        *hash_put(h, key) = tmp;
    }
    return 1;
}

/* ---------------------------------------------------------------- invoker */

enum {
    RC_SUCCESS = 0, RC_GENERAL_ERROR = 3501, RC_INVALID_HANDLE = 3502, RC_REQUEST_HASH_IS_NULL = 3504,
    RC_RESPONSE_HASH_IS_NULL = 3505, RC_CONNECTION_FAILED = 3508, RC_HTTP_ERROR = 3509,
    RC_DECODE_RESPONSE_FAILED = 3510, RC_NO_STATUS = 3511, RC_INVALID_STATUS = 3512, RC_SERVER_ERROR = 3513,
    RC_NOT_LOGGEDIN = 3514, RC_NO_SESSION_ID_RETURNED = 3517, RC_LOGIN_FAILED = 3520, RC_USER_IS_LOCKED = 3521,
    RC_INET_INVALID_URL = 3007, RC_INET_SEND_REQUEST_FAILED = 3010, RC_INET_INTERNET_READ_FAILED = 3012
};

typedef struct {
    char *host;
    char port[8];
    int valid;
    PHash *opts;
    char *session;
    uint16_t *wsession;
} PInvoker;

static int option_ms(PInvoker *inv, const char *key, int fallback)
{
    int32_t v = text_to_int(hash_string(inv->opts, key));
    return (v == INT32_MAX || v <= 0) ? fallback : v;
}

static void set_timeout(int fd, int opt, int ms)
{
    struct timeval tv;
    tv.tv_sec = ms / 1000;
    tv.tv_usec = (ms % 1000) * 1000;
    setsockopt(fd, SOL_SOCKET, opt, &tv, sizeof tv);
}

/* Sends a hash to /<path> and decodes the answer into resp; returns the HTTP status or a code. */
static int http_post(PInvoker *inv, const char *path, PHash *req, PHash *resp, int *http)
{
    struct addrinfo hints, *ai, *a;
    Buf body = {0}, head = {0}, in = {0};
    char line[512], chunk[8192];
    int fd = -1, rc;
    ssize_t got;
    const char *p, *end;
    Reader r;

    memset(&hints, 0, sizeof hints);
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(inv->host, inv->port, &hints, &ai) != 0) return RC_CONNECTION_FAILED;
    for (a = ai; a; a = a->ai_next) {
        fd = socket(a->ai_family, a->ai_socktype, a->ai_protocol);
        if (fd < 0) continue;
        set_timeout(fd, SO_SNDTIMEO, option_ms(inv, "ConnectTimeout", 20000));
        if (connect(fd, a->ai_addr, a->ai_addrlen) == 0) break;
        close(fd);
        fd = -1;
    }
    freeaddrinfo(ai);
    if (fd < 0) return RC_CONNECTION_FAILED;
    set_timeout(fd, SO_SNDTIMEO, option_ms(inv, "SendTimeout", 100000));
    set_timeout(fd, SO_RCVTIMEO, option_ms(inv, "ReceiveTimeout", 1000000));

    encode_hash(&body, req);
    snprintf(line, sizeof line, "POST /%s HTTP/1.0\r\nHost: %s:%s\r\nContent-Length: %zu\r\n", path, inv->host,
             inv->port, body.n);
    put(&head, line, strlen(line));
    if (inv->session) {
        put(&head, "SessionIdentifier: ", 19);
        put(&head, inv->session, strlen(inv->session));
        put(&head, "\r\n", 2);
    }
    put(&head, "\r\n", 2);
    put(&head, body.p, body.n);
    rc = RC_SUCCESS;
    for (p = head.p, end = head.p + head.n; p < end;) {
        got = send(fd, p, (size_t)(end - p), MSG_NOSIGNAL);
        if (got <= 0) { rc = RC_INET_SEND_REQUEST_FAILED; break; }
        p += got;
    }
    while (rc == RC_SUCCESS && (got = recv(fd, chunk, sizeof chunk, 0)) != 0) {
        if (got < 0) { rc = RC_INET_INTERNET_READ_FAILED; break; }
        put(&in, chunk, (size_t)got);
    }
    close(fd);
    free(body.p);
    free(head.p);
    if (rc != RC_SUCCESS) { free(in.p); return rc; }

    put(&in, "", 0);
    in.p[in.n] = 0;
    if (in.n < 12 || sscanf(in.p, "HTTP/%*s %d", http) != 1) { free(in.p); return RC_HTTP_ERROR; }
    p = strstr(in.p, "\r\n\r\n");
    if (*http != 200) { free(in.p); return RC_SUCCESS; }
    if (!p) { free(in.p); return RC_DECODE_RESPONSE_FAILED; }
    r.p = p + 4;
    r.end = in.p + in.n;
    rc = (r.p < r.end && *r.p == 'h' && (r.p++, decode_hash_into(&r, resp))) ? RC_SUCCESS : RC_DECODE_RESPONSE_FAILED;
    free(in.p);
    return rc;
}

/* Sends one message and turns the answer into an invoker code. */
static int invoke(PInvoker *inv, const char *path, PHash *req, PHash *resp, int server_error)
{
    int http = 0, rc;
    long long status;
    const char *st;
    if (!inv) return RC_INVALID_HANDLE;
    if (!req) return RC_REQUEST_HASH_IS_NULL;
    if (!resp) return RC_RESPONSE_HASH_IS_NULL;
    if (!inv->valid) return RC_INET_INVALID_URL;
    rc = http_post(inv, path, req, resp, &http);
    if (rc != RC_SUCCESS) return rc;
    if (http == 401) return RC_NOT_LOGGEDIN;
    if (http == 403) return RC_USER_IS_LOCKED;
    if (http != 200) return RC_HTTP_ERROR;
    st = hash_string(resp, "Status");
    if (!st) return RC_NO_STATUS;
    if (!parse_int(st, &status)) return RC_INVALID_STATUS;
    return status == 0 ? RC_SUCCESS : server_error;
}

/* url: [scheme://]host[:port][/path]; the options are copied. */
EXPORT void *PrilerenMsgInvoker_new(const char *url, const char *name, void *opts)
{
    PInvoker *inv = calloc(1, sizeof(PInvoker));
    const char *h = url ? strstr(url, "://") : NULL, *e, *colon;
    const char *sid;
    (void)name;
    h = h ? h + 3 : url;
    inv->opts = opts ? hash_copy(opts) : hash_new();
    sid = hash_string(inv->opts, "SessionIdentifier");
    if (sid) inv->session = strdup(sid);
    if (h && *h) {
        e = h + strcspn(h, "/?");
        colon = memchr(h, ':', (size_t)(e - h));
        inv->host = dupn(h, (size_t)((colon ? colon : e) - h));
        if (colon && (size_t)(e - colon - 1) < sizeof inv->port) memcpy(inv->port, colon + 1, (size_t)(e - colon - 1));
        else if (!colon) strcpy(inv->port, strncmp(url, "https", 5) == 0 ? "443" : "80");
        inv->valid = *inv->host && *inv->port;
    }
    return inv;
}

EXPORT void PrilerenMsgInvoker_free(void *p)
{
    PInvoker *inv = p;
    if (!inv) return;
    free(inv->host);
    hash_release(inv->opts);
    free(inv->session);
    free(inv->wsession);
    free(inv);
}

/* With a session identifier from the options, the login resumes that session. */
EXPORT int32_t PrilerenMsgInvoker_login(void *p, const uint16_t *user, const uint16_t *password, const char *app,
                                        const char *version)
{
    PInvoker *inv = p;
    PHash *req = hash_new(), *resp = hash_new();
    const char *sid;
    int rc;
    if (inv && inv->session) {
        hash_put_string(req, strdup("SessionIdentifier"), strdup(inv->session));
    } else {
        hash_put_string(req, strdup("UserName"), utf16_to_utf8(user));
        hash_put_string(req, strdup("Password"), utf16_to_utf8(password));
    }
    hash_put_string(req, strdup("CallingApplication"), app ? strdup(app) : NULL);
    hash_put_string(req, strdup("ApplicationVersion"), version ? strdup(version) : NULL);
    if (inv) { free(inv->session); inv->session = NULL; }
    rc = invoke(inv, "Login", req, resp, RC_LOGIN_FAILED);
    if (rc == RC_NOT_LOGGEDIN) rc = RC_LOGIN_FAILED;
    if (rc == RC_SUCCESS) {
        sid = hash_string(resp, "SessionIdentifier");
        if (sid && *sid) inv->session = strdup(sid);
        else rc = RC_NO_SESSION_ID_RETURNED;
    }
    hash_release(req);
    hash_release(resp);
    return rc;
}

EXPORT const uint16_t *PrilerenMsgInvoker_get_session_id(void *p)
{
    PInvoker *inv = p;
    static const uint16_t empty[1] = {0};
    if (!inv || !inv->session) return empty;
    free(inv->wsession);
    inv->wsession = utf8_to_utf16(inv->session);
    return inv->wsession;
}

EXPORT int32_t PrilerenMsgInvoker_logout(void *p)
{
    PInvoker *inv = p;
    PHash *req = hash_new(), *resp = hash_new();
    int rc = invoke(inv, "Logout", req, resp, RC_SERVER_ERROR);
    if (rc == RC_SUCCESS) { free(inv->session); inv->session = NULL; }
    hash_release(req);
    hash_release(resp);
    return rc;
}

EXPORT int32_t PrilerenMsgInvoker_call_method_ex(void *inv, const char *method, void *req, void *resp)
{
    return invoke(inv, method, req, resp, RC_SERVER_ERROR);
}

EXPORT int32_t PrilerenMsgInvoker_call_service_method(void *inv, const char *service, const char *method, void *req,
                                                      void *resp)
{
    char path[256];
    snprintf(path, sizeof path, "%s/%s", service, method);
    return invoke(inv, path, req, resp, RC_SERVER_ERROR);
}
