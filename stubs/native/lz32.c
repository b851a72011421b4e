/* Stand-in for lz32.dll (LZOpenFile / LZRead / LZClose), as BMailLib MsCompressExpander calls it.
 * Like Windows, LZOpenFile takes a plain file or one packed by MS compress.exe (SZDD, "compress -Z"):
 * an SZDD file is expanded in memory when opened, a plain file is read as it is.
 *
 * SZDD layout: "SZDD" 88 F0 27 33, mode 'A', the missing last character of the name, the expanded
 * size (32-bit little endian), then LZSS data: each flag byte governs the next 8 items, lowest bit
 * first; a 1 bit is one literal byte, a 0 bit is a pair b1 b2 that copies (b2 & 0x0F) + 3 bytes from
 * the 4096-byte window at b1 | (b2 & 0xF0) << 4. The window starts filled with spaces and is first
 * written at 4096 - 16. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MAX_HANDLES 16
#define LZERROR_BADINHANDLE (-1)
#define LZERROR_READ (-4)
#define LZERROR_GLOBALLOC (-5)

/* The first fields of Win32 OFSTRUCT, as the caller lays it out. */
typedef struct {
    unsigned char cBytes;
    unsigned char fFixedDisk;
    unsigned short nErrCode;
    unsigned short Reserved1;
    unsigned short Reserved2;
    char szPathName[128];
} OFSTRUCT;

typedef struct {
    unsigned char *data;
    long size;
    long pos;
} LzFile;

static LzFile files[MAX_HANDLES];

static const unsigned char szdd_magic[8] = { 'S', 'Z', 'D', 'D', 0x88, 0xF0, 0x27, 0x33 };

/* Expands SZDD data (after its 14-byte header) into out, at most outSize bytes; returns the length. */
static long szdd_expand(const unsigned char *in, long inSize, unsigned char *out, long outSize)
{
    unsigned char window[4096];
    int wpos = 4096 - 16;
    long ip = 0, op = 0;

    memset(window, ' ', sizeof(window));
    while (ip < inSize && op < outSize) {
        int flags = in[ip++];
        for (int bit = 0; bit < 8 && ip < inSize && op < outSize; bit++) {
            if (flags & (1 << bit)) {
                out[op++] = window[wpos] = in[ip++];
                wpos = (wpos + 1) & 4095;
            } else {
                if (ip + 1 >= inSize)
                    return op;
                int offset = in[ip] | ((in[ip + 1] & 0xF0) << 4);
                int length = (in[ip + 1] & 0x0F) + 3;
                ip += 2;
                for (int i = 0; i < length && op < outSize; i++) {
                    out[op++] = window[wpos] = window[(offset + i) & 4095];
                    wpos = (wpos + 1) & 4095;
                }
            }
        }
    }
    return op;
}

int LZOpenFile(const char *fileName, OFSTRUCT *reOpenBuf, unsigned short style)
{
    (void)style;
    int h;
    for (h = 0; h < MAX_HANDLES && files[h].data; h++)
        ;
    if (h == MAX_HANDLES)
        return LZERROR_GLOBALLOC;

    FILE *f = fopen(fileName, "rb");
    if (!f) {
        if (reOpenBuf)
            reOpenBuf->nErrCode = 2; /* ERROR_FILE_NOT_FOUND */
        return LZERROR_BADINHANDLE;
    }
    fseek(f, 0, SEEK_END);
    long size = ftell(f);
    fseek(f, 0, SEEK_SET);
    unsigned char *raw = malloc(size > 0 ? size : 1);
    if (!raw || fread(raw, 1, size, f) != (size_t)size) {
        free(raw);
        fclose(f);
        return LZERROR_READ;
    }
    fclose(f);

    if (size >= 14 && memcmp(raw, szdd_magic, 8) == 0) {
        long expanded = raw[10] | raw[11] << 8 | raw[12] << 16 | (long)raw[13] << 24;
        unsigned char *out = malloc(expanded > 0 ? expanded : 1);
        if (!out) {
            free(raw);
            return LZERROR_GLOBALLOC;
        }
        files[h].size = szdd_expand(raw + 14, size - 14, out, expanded);
        files[h].data = out;
        free(raw);
    } else {
        files[h].data = raw;
        files[h].size = size;
    }
    files[h].pos = 0;
    if (reOpenBuf) {
        reOpenBuf->nErrCode = 0;
        strncpy(reOpenBuf->szPathName, fileName, sizeof(reOpenBuf->szPathName) - 1);
        reOpenBuf->szPathName[sizeof(reOpenBuf->szPathName) - 1] = 0;
    }
    return h;
}

int LZRead(int handle, unsigned char *buffer, int count)
{
    if (handle < 0 || handle >= MAX_HANDLES || !files[handle].data)
        return LZERROR_BADINHANDLE;
    LzFile *f = &files[handle];
    long n = f->size - f->pos;
    if (n > count)
        n = count;
    if (n < 0)
        n = 0;
    memcpy(buffer, f->data + f->pos, n);
    f->pos += n;
    return (int)n;
}

void LZClose(int handle)
{
    if (handle < 0 || handle >= MAX_HANDLES)
        return;
    free(files[handle].data);
    files[handle].data = NULL;
}
