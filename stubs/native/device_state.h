/* The simulated device for the native stand-ins: $SystemDrive/device/state.txt, one key=value a line
 * (format and keys at the top of stubs/device/state.txt). Each access locks the file (flock), so the
 * stand-ins and the scripts that share it (micon/bin/miconapl.exe) never see half a write. */
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define DEV_TEXT_MAX (16 * 1024)

/* Opens and locks the state file; -1 when the drive has no device. */
static int dev_lock(void)
{
    char path[4096];
    const char *drive = getenv("SystemDrive");
    snprintf(path, sizeof path, "%s/device/state.txt", drive ? drive : ".");
    int fd = open(path, O_RDWR);
    if (fd >= 0)
        flock(fd, LOCK_EX);
    return fd;
}

static int dev_load(int fd, char *text)
{
    lseek(fd, 0, SEEK_SET);
    ssize_t n = read(fd, text, DEV_TEXT_MAX - 1);
    text[n > 0 ? n : 0] = 0;
    return n > 0 ? (int)n : 0;
}

/* Start of the line "key=..." in text, or NULL. */
static char *dev_find(char *text, const char *key)
{
    size_t len = strlen(key);
    for (char *line = text; line && *line; line = strchr(line, '\n') ? strchr(line, '\n') + 1 : NULL)
        if (strncmp(line, key, len) == 0 && line[len] == '=')
            return line;
    return NULL;
}

/* Copies the value of key into value (size bytes); def when the key is missing. */
static void dev_get_str(const char *key, const char *def, char *value, size_t size)
{
    char text[DEV_TEXT_MAX];
    snprintf(value, size, "%s", def);
    int fd = dev_lock();
    if (fd < 0)
        return;
    dev_load(fd, text);
    close(fd);
    char *line = dev_find(text, key);
    if (line) {
        line += strlen(key) + 1;
        size_t n = strcspn(line, "\r\n");
        snprintf(value, size, "%.*s", (int)(n < size ? n : size - 1), line);
    }
}

static long dev_get(const char *key, long def)
{
    char value[64];
    dev_get_str(key, "", value, sizeof value);
    return value[0] ? strtol(value, NULL, 10) : def;
}

/* Sets key=value, replacing its line or adding one at the end; 0 when the drive has no device. */
static int dev_set_str(const char *key, const char *value)
{
    char text[DEV_TEXT_MAX], out[DEV_TEXT_MAX];
    int fd = dev_lock();
    if (fd < 0)
        return 0;
    dev_load(fd, text);
    char *line = dev_find(text, key);
    int len;
    if (line) {
        char *next = strchr(line, '\n');
        len = snprintf(out, sizeof out, "%.*s%s=%s\n%s", (int)(line - text), text, key, value, next ? next + 1 : "");
    } else {
        size_t n = strlen(text);
        len = snprintf(out, sizeof out, "%s%s%s=%s\n", text, (n && text[n - 1] != '\n') ? "\n" : "", key, value);
    }
    if (len < 0 || len >= (int)sizeof out) {    /* the file would outgrow DEV_TEXT_MAX: left as it is */
        close(fd);
        return 0;
    }
    lseek(fd, 0, SEEK_SET);
    int ok = write(fd, out, (size_t)len) == len && ftruncate(fd, (off_t)len) == 0;
    close(fd);
    return ok;
}

static inline int dev_set(const char *key, long value)
{
    char text[32];
    snprintf(text, sizeof text, "%ld", value);
    return dev_set_str(key, text);
}
