/*
 * Stand-in for Windows' kernel32 private-profile functions, which IniFile calls through
 * [DllImport("kernel32")] and which don't exist off Windows. Built into libkernel32.so beside the
 * program. Only what the program calls: GetPrivateProfileString and WritePrivateProfileString,
 * working on the file as Windows does: '\' in the path is a separator, section and key names
 * compare without case, names and values are trimmed.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct { const char *p; int len, eol; } Line;   /* len leaves out the line end */
typedef struct { char *data; Line *lines; int count; } Ini;

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

/* Reads the file into lines; a missing file gives no lines. */
static void load(const char *path, Ini *ini)
{
    char *p = unix_path(path);
    FILE *f = fopen(p, "rb");
    long size = 0, i, start = 0;
    free(p);
    memset(ini, 0, sizeof *ini);
    if (f && fseek(f, 0, SEEK_END) == 0 && (size = ftell(f)) > 0) {
        rewind(f);
        ini->data = malloc(size);
        size = (long)fread(ini->data, 1, size, f);
    }
    if (f) fclose(f);
    ini->lines = malloc(sizeof(Line) * (size + 1));
    for (i = 0; i <= size; i++) {
        if (i < size && ini->data[i] != '\n') continue;
        if (i == size && start == size) break;
        Line *l = &ini->lines[ini->count++];
        l->p = ini->data + start;
        l->len = (int)(i - start);
        l->eol = i < size;
        if (l->len > 0 && l->p[l->len - 1] == '\r') { l->len--; l->eol++; }
        start = i + 1;
    }
}

static void unload(Ini *ini)
{
    free(ini->data);
    free(ini->lines);
}

static void trim(const char **b, const char **e)
{
    while (*b < *e && isspace((unsigned char)**b)) (*b)++;
    while (*e > *b && isspace((unsigned char)(*e)[-1])) (*e)--;
}

static int same(const char *b, const char *e, const char *name)
{
    const char *ne = name + strlen(name);
    trim(&name, &ne);
    return e - b == ne - name && strncasecmp(b, name, e - b) == 0;
}

/* A "[name]" line: gives its trimmed name. */
static int section_of(const Line *l, const char **b, const char **e)
{
    const char *s = l->p, *end = l->p + l->len, *close;
    trim(&s, &end);
    if (s == end || *s != '[' || !(close = memchr(s, ']', end - s))) return 0;
    *b = s + 1;
    *e = close;
    trim(b, e);
    return 1;
}

/* A "key=value" line: gives its trimmed key and value. */
static int key_of(const Line *l, const char **kb, const char **ke, const char **vb, const char **ve)
{
    const char *eq = memchr(l->p, '=', l->len);
    if (!eq) return 0;
    *kb = l->p; *ke = eq; *vb = eq + 1; *ve = l->p + l->len;
    trim(kb, ke);
    trim(vb, ve);
    return *kb < *ke;
}

static int copy_out(char *buf, int size, const char *b, const char *e)
{
    int n = (int)(e - b) < size - 1 ? (int)(e - b) : size - 1;
    memcpy(buf, b, n);
    buf[n] = 0;
    return n;
}

/* With a null key, the section's key names, each ended by a NUL, and one more NUL at the end. */
int GetPrivateProfileString(const char *app, const char *key, const char *def, char *buf, int size,
                            const char *file)
{
    Ini ini;
    int i, in = 0, n = 0;
    const char *kb, *ke, *vb, *ve;
    if (size <= 0) return 0;
    load(file, &ini);
    for (i = 0; i < ini.count; i++) {
        if (section_of(&ini.lines[i], &kb, &ke)) { in = app && same(kb, ke, app); continue; }
        if (!in || !key_of(&ini.lines[i], &kb, &ke, &vb, &ve)) continue;
        if (key == NULL) {
            if (n + (ke - kb) + 2 > size) {   /* cut to fit, as Windows does */
                if (size - 2 > n) memcpy(buf + n, kb, size - 2 - n);
                n = size < 2 ? 0 : size - 2;
                break;
            }
            memcpy(buf + n, kb, ke - kb);
            n += (int)(ke - kb);
            buf[n++] = 0;
        } else if (same(kb, ke, key)) {
            n = copy_out(buf, size, vb, ve);
            unload(&ini);
            return n;
        }
    }
    unload(&ini);
    if (key == NULL) {
        buf[n] = 0;
        if (n + 1 < size) buf[n + 1] = 0;
        return n;
    }
    if (!def) def = "";
    vb = def; ve = def + strlen(def);
    trim(&vb, &ve);
    return copy_out(buf, size, vb, ve);
}

/* Only the last line can lack a line end; it gets one when more follows. */
static void put(FILE *f, const Line *l, int more)
{
    fwrite(l->p, 1, l->len + l->eol, f);
    if (!l->eol && more) fputs("\r\n", f);
}

/* A null key deletes the section, a null value the key; otherwise the key is set where it
 * stands or added to the end of its section, and a missing section or file is created. */
long WritePrivateProfileString(const char *app, const char *key, const char *value, const char *file)
{
    Ini ini;
    int i, in = 0, header = -1, last = -1, found = -1, add;
    const char *kb, *ke, *vb, *ve;
    char *path;
    FILE *f;
    if (!app) return 0;
    load(file, &ini);
    for (i = 0; i < ini.count; i++) {
        if (section_of(&ini.lines[i], &kb, &ke)) {
            in = same(kb, ke, app) && header < 0;
            if (in) header = last = i;
            continue;
        }
        if (!in) continue;
        if (ini.lines[i].len > 0) last = i;
        if (key && found < 0 && key_of(&ini.lines[i], &kb, &ke, &vb, &ve) && same(kb, ke, key))
            found = i;
    }
    add = key && value && found < 0;
    if (key ? !value && found < 0 : header < 0) { unload(&ini); return 1; }   /* nothing to delete */
    path = unix_path(file);
    f = fopen(path, "wb");
    free(path);
    if (!f) { unload(&ini); return 0; }
    for (i = 0, in = 0; i < ini.count; i++) {
        if (section_of(&ini.lines[i], &kb, &ke)) in = same(kb, ke, app);
        if (!key && in) continue;
        if (i == found) {
            if (value) fprintf(f, "%s=%s\r\n", key, value);
            continue;
        }
        put(f, &ini.lines[i], add);
        if (i == last && add) fprintf(f, "%s=%s\r\n", key, value);
    }
    if (add && header < 0) fprintf(f, "[%s]\r\n%s=%s\r\n", app, key, value);
    unload(&ini);
    return fclose(f) == 0;
}
