/* Stand-in for kernel32.dll's profile (ini file) functions GetPrivateProfileString and WritePrivateProfileString,
 * as 010 ZenriTec, 009 AltaLin, 001 RsyncModule, 022 OnlineUpdateTool and 025 BralaVio call them (strings as Mono
 * passes them: UTF-8). The ini file is parsed as Windows does: [section] lines, key=value lines, names compared
 * without case, blanks around names and values dropped, one pair of quotes around a value removed; ';' starts a
 * comment line. A file name is a path: '\' separators become '/', a leading "X:" becomes $SystemDrive, and a bare
 * name is looked for in $SystemRoot (the Windows folder), as Windows does. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE_MAX_LEN 4096

static void ini_path(const char *name, char *path, size_t size)
{
    char buf[4096];
    const char *drive = getenv("SystemDrive"), *root = getenv("SystemRoot");
    if (isalpha((unsigned char)name[0]) && name[1] == ':')
        snprintf(buf, sizeof buf, "%s%s", drive ? drive : "", name + 2);
    else if (!strchr(name, '/') && !strchr(name, '\\'))
        snprintf(buf, sizeof buf, "%s/%s", root ? root : ".", name);
    else
        snprintf(buf, sizeof buf, "%s", name);
    for (char *p = buf; *p; p++)
        if (*p == '\\')
            *p = '/';
    snprintf(path, size, "%s", buf);
}

/* Trims blanks (and the line end) at both ends, in place. */
static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t')
        s++;
    char *end = s + strlen(s);
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n'))
        *--end = 0;
    return s;
}

/* "[name]" -> name, else NULL. */
static char *section_of(char *line)
{
    char *s = trim(line), *close;
    if (*s != '[' || !(close = strchr(s, ']')))
        return NULL;
    *close = 0;
    return trim(s + 1);
}

/* Appends text and a NUL to a list of strings (buf, size), as the "all names" forms return them; 0 when full. */
static int list_add(char *buf, unsigned size, unsigned *used, const char *text)
{
    size_t n = strlen(text);
    if (*used + n + 2 > size)
        return 0;
    memcpy(buf + *used, text, n + 1);
    *used += (unsigned)n + 1;
    return 1;
}

static unsigned copy_out(char *buf, unsigned size, const char *value)
{
    if (!buf || size == 0)
        return 0;
    snprintf(buf, size, "%s", value);
    return (unsigned)strlen(buf);
}

/* The value of key in section; with section NULL every section name, with key NULL every key name of the section
 * (each ended by NUL, the list by a second NUL). Returns the count of characters copied, without the last NUL. */
unsigned int GetPrivateProfileString(const char *section, const char *key, const char *def, char *buf,
                                     unsigned int size, const char *file)
{
    char path[4096], line[LINE_MAX_LEN], *name;
    int in_section = 0;
    unsigned used = 0;
    FILE *f;

    if (!buf || size == 0)
        return 0;
    buf[0] = 0;
    ini_path(file ? file : "win.ini", path, sizeof path);
    f = fopen(path, "r");
    if (f && (!section || !key)) {
        while (fgets(line, sizeof line, f)) {
            if ((name = section_of(line))) {
                in_section = section && strcasecmp(name, section) == 0;
                if (!section && !list_add(buf, size, &used, name))
                    break;
            } else if (section && in_section) {
                char *eq = strchr(line, '=');
                char *k = trim(line);
                if (*k == ';' || !*k)
                    continue;
                if (eq)
                    *eq = 0;
                if (!list_add(buf, size, &used, trim(k)))
                    break;
            }
        }
        fclose(f);
        buf[used] = 0;
        return used;
    }
    if (f) {
        while (fgets(line, sizeof line, f)) {
            char *eq;
            if ((name = section_of(line))) {
                in_section = strcasecmp(name, section) == 0;
                continue;
            }
            if (!in_section || !(eq = strchr(line, '=')))
                continue;
            *eq = 0;
            if (strcasecmp(trim(line), key) != 0)
                continue;
            char *value = trim(eq + 1);
            size_t n = strlen(value);
            if (n >= 2 && (value[0] == '"' || value[0] == '\'') && value[n - 1] == value[0]) {
                value[n - 1] = 0;
                value++;
            }
            fclose(f);
            return copy_out(buf, size, value);
        }
        fclose(f);
    }
    /* Windows drops trailing blanks of the default. */
    char d[LINE_MAX_LEN];
    snprintf(d, sizeof d, "%s", def ? def : "");
    for (size_t n = strlen(d); n && d[n - 1] == ' '; n--)
        d[n - 1] = 0;
    return copy_out(buf, size, d);
}

/* Sets key=value in section (adding the section and the key where missing); key NULL deletes the section, value NULL
 * the key. The file is rewritten whole. Returns nonzero when done. */
int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char path[4096], tmp[4200], line[LINE_MAX_LEN], copy[LINE_MAX_LEN], *name;
    int in_section = 0, seen_section = 0, done = 0;
    FILE *in, *out;

    if (!section || !file)
        return 0;
    ini_path(file, path, sizeof path);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    if (!(out = fopen(tmp, "w")))
        return 0;
    in = fopen(path, "r");
    while (in && fgets(line, sizeof line, in)) {
        size_t n = strlen(line);
        if (n && line[n - 1] != '\n' && n + 1 < sizeof line)
            strcat(line, "\n");
        snprintf(copy, sizeof copy, "%s", line);
        if ((name = section_of(copy))) {
            if (in_section && !done && key && value) {   /* key not in its section: added at the end of it */
                fprintf(out, "%s=%s\n", key, value);
                done = 1;
            }
            in_section = strcasecmp(name, section) == 0;
            seen_section |= in_section;
            if (in_section && !key)
                continue;
        } else if (in_section) {
            char *eq = strchr(copy, '=');
            if (!key)
                continue;
            if (eq) {
                *eq = 0;
                if (strcasecmp(trim(copy), key) == 0) {
                    if (value && !done)
                        fprintf(out, "%s=%s\n", key, value);
                    done = 1;
                    continue;
                }
            }
        }
        fputs(line, out);
    }
    if (in)
        fclose(in);
    if (key && value && !done) {
        if (!seen_section)
            fprintf(out, "[%s]\n", section);
        fprintf(out, "%s=%s\n", key, value);
    }
    if (fclose(out) != 0 || rename(tmp, path) != 0) {
        remove(tmp);
        return 0;
    }
    return 1;
}
