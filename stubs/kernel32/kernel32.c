/*
 * Stand-in for the two kernel32 profile (INI file) calls that IniFile imports, for running the
 * installer under Mono: built as libkernel32.so beside ITManager.exe, where Mono binds
 * [DllImport("kernel32")] to it. It reads and writes INI files as Windows does: section and key
 * names match without regard to case, a key's value is replaced in place, a missing key is added
 * at the end of its section, a missing section (or file) is made at the end, every other line is
 * kept, and a read gives the default when the key is missing, cut to the buffer's size.
 * Backslashes in the path are taken as folder separators, like MONO_IOMAP.
 * It also answers GetCurrentProcessId for the SQL client library that SMO loads, which imports
 * "kernel32.dll" (Microsoft.Data.SqlClient.dll.config beside it points that name here): without
 * it the library's type initializer fails, and again when the program ends.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define MAX_LINES 4096

static void unix_path(const char *path, char *out, size_t size)
{
    snprintf(out, size, "%s", path);
    for (char *c = out; *c; c++)
        if (*c == '\\')
            *c = '/';
}

static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* Reads the file's lines without their line ends; returns the count, or -1 when it can't be read. */
static int read_lines(const char *path, char **lines)
{
    FILE *f = fopen(path, "rb");
    if (!f)
        return -1;
    int count = 0;
    char buffer[8192];
    while (count < MAX_LINES && fgets(buffer, sizeof buffer, f)) {
        buffer[strcspn(buffer, "\r\n")] = '\0';
        lines[count++] = strdup(buffer);
    }
    fclose(f);
    return count;
}

/* The section name if the line is a section header, copied to name; else 0. */
static int section_of(const char *line, char *name, size_t size)
{
    char copy[8192];
    snprintf(copy, sizeof copy, "%s", line);
    char *s = trim(copy);
    if (*s != '[')
        return 0;
    char *close = strchr(s, ']');
    if (!close)
        return 0;
    *close = '\0';
    snprintf(name, size, "%s", trim(s + 1));
    return 1;
}

/* The value if the line sets key, copied to value; else 0. */
static int value_of(const char *line, const char *key, char *value, size_t size)
{
    char copy[8192];
    snprintf(copy, sizeof copy, "%s", line);
    char *eq = strchr(copy, '=');
    if (!eq)
        return 0;
    *eq = '\0';
    if (strcasecmp(trim(copy), key) != 0)
        return 0;
    char *v = trim(eq + 1);
    size_t length = strlen(v);
    if (length >= 2 && ((v[0] == '"' && v[length - 1] == '"') || (v[0] == '\'' && v[length - 1] == '\''))) {
        v[length - 1] = '\0';
        v++;
    }
    snprintf(value, size, "%s", v);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *definition,
                            char *result, int size, const char *file)
{
    char path[4096], name[8192], value[8192];
    char *lines[MAX_LINES];
    const char *found = NULL;
    if (size <= 0)
        return 0;
    unix_path(file, path, sizeof path);
    int count = read_lines(path, lines);
    int inside = 0;
    for (int i = 0; i < count && !found; i++) {
        if (section_of(lines[i], name, sizeof name))
            inside = strcasecmp(name, section) == 0;
        else if (inside && value_of(lines[i], key, value, sizeof value))
            found = value;
    }
    char fallback[8192];
    if (!found) {
        snprintf(fallback, sizeof fallback, "%s", definition ? definition : "");
        size_t length = strlen(fallback);
        while (length > 0 && fallback[length - 1] == ' ')
            fallback[--length] = '\0';
        found = fallback;
    }
    int length = (int)strlen(found);
    if (length > size - 1)
        length = size - 1;
    memcpy(result, found, length);
    result[length] = '\0';
    for (int i = 0; i < count; i++)
        free(lines[i]);
    return length;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char path[4096], name[8192], old[8192], entry[8192];
    char *lines[MAX_LINES + 2];
    unix_path(file, path, sizeof path);
    int count = read_lines(path, lines);
    if (count < 0)
        count = 0;
    snprintf(entry, sizeof entry, "%s=%s", key, value);

    int inside = 0, replaced = -1, section_end = -1;
    for (int i = 0; i < count; i++) {
        if (section_of(lines[i], name, sizeof name)) {
            inside = strcasecmp(name, section) == 0;
            if (inside)
                section_end = i + 1;
        } else if (inside) {
            if (replaced < 0 && value_of(lines[i], key, old, sizeof old))
                replaced = i;
            if (*trim(strcpy(old, lines[i])))
                section_end = i + 1;
        }
    }

    FILE *f = fopen(path, "wb");
    if (!f) {
        for (int i = 0; i < count; i++)
            free(lines[i]);
        return 0;
    }
    for (int i = 0; i < count; i++) {
        if (i == section_end && replaced < 0)
            fprintf(f, "%s\r\n", entry);
        fprintf(f, "%s\r\n", i == replaced ? entry : lines[i]);
        free(lines[i]);
    }
    if (section_end == count && replaced < 0)
        fprintf(f, "%s\r\n", entry);
    if (section_end < 0)
        fprintf(f, "[%s]\r\n%s\r\n", section, entry);
    fclose(f);
    return 1;
}

unsigned int GetCurrentProcessId(void)
{
    return (unsigned int)getpid();
}
