/* Stands in for the CompressGame native plug-in (GameFileContents.cs, FileIO_script.cs), which
   packs and unpacks the saved-game XML string. Packed form: zlib deflate, then URL-safe base64
   (A-Z a-z 0-9 - _, no padding), so the string is one printable line that can go unescaped into
   the SetGData3 URL and back as the first line of a GetGData reply. The returned strings are
   malloc'ed: .NET frees a returned string with free(). */
#include <stdlib.h>
#include <string.h>
#include <zlib.h>

static const char b64[] = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789-_";

char *_CompressGame(const char *game)
{
    if (!game) return NULL;
    uLong n = strlen(game);
    uLongf zn = compressBound(n);
    unsigned char *z = malloc(zn);
    if (!z || compress2(z, &zn, (const Bytef *)game, n, Z_BEST_COMPRESSION) != Z_OK) { free(z); return NULL; }
    char *out = malloc(zn * 4 / 3 + 4), *o = out;
    if (!out) { free(z); return NULL; }
    for (uLong i = 0; i < zn; i += 3) {
        unsigned v = z[i] << 16 | (i + 1 < zn ? z[i + 1] << 8 : 0) | (i + 2 < zn ? z[i + 2] : 0);
        *o++ = b64[v >> 18];
        *o++ = b64[v >> 12 & 63];
        if (i + 1 < zn) *o++ = b64[v >> 6 & 63];
        if (i + 2 < zn) *o++ = b64[v & 63];
    }
    *o = 0;
    free(z);
    return out;
}

/* NULL when the string is not a packed game. */
char *_DecompressGame(const char *packed)
{
    if (!packed) return NULL;
    size_t n = strlen(packed), zn = 0;
    unsigned char *z = malloc(n * 3 / 4 + 3);
    unsigned v = 0; int bits = 0;
    if (!z) return NULL;
    for (size_t i = 0; i < n; i++) {
        const char *p = packed[i] ? strchr(b64, packed[i]) : NULL;
        if (!p) { free(z); return NULL; }
        v = v << 6 | (unsigned)(p - b64);
        bits += 6;
        if (bits >= 8) { bits -= 8; z[zn++] = (unsigned char)(v >> bits); }
    }
    for (uLongf cap = n * 8 + 64;; cap *= 2) {
        char *out = malloc(cap + 1);
        uLongf outn = cap;
        if (!out) break;
        int r = uncompress((Bytef *)out, &outn, z, zn);
        if (r == Z_OK) { out[outn] = 0; free(z); return out; }
        free(out);
        if (r != Z_BUF_ERROR) break;
    }
    free(z);
    return NULL;
}
