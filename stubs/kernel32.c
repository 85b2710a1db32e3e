/* Stand-in for the one call of the Windows profile API that INI.ReadIni makes,
 * GetPrivateProfileString, in the form it calls it: section, key and default as byte strings,
 * the path as a string in which '\' separates folders as on Windows. Section and key match
 * without regard to case; the trimmed value, or the default, is copied cut to size-1 bytes
 * with a NUL after it, and its length is returned. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    while (isspace((unsigned char)*s))
        s++;
    char *end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

static int copy_out(const char *value, char *ret, int size)
{
    if (size <= 0)
        return 0;
    int n = (int)strlen(value);
    if (n > size - 1)
        n = size - 1;
    memcpy(ret, value, n);
    ret[n] = '\0';
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char file[4096], line[4096], current[4096] = "";
    snprintf(file, sizeof file, "%s", path);
    for (char *p = file; *p; p++)
        if (*p == '\\')
            *p = '/';
    FILE *in = fopen(file, "r");
    if (in) {
        while (fgets(line, sizeof line, in)) {
            char *s = trim(line);
            if (*s == '[') {
                char *close = strchr(s, ']');
                if (close)
                    *close = '\0';
                snprintf(current, sizeof current, "%s", trim(s + 1));
                continue;
            }
            char *eq = strchr(s, '=');
            if (!eq || strcasecmp(current, section) != 0)
                continue;
            *eq = '\0';
            if (strcasecmp(trim(s), key) == 0) {
                fclose(in);
                return copy_out(trim(eq + 1), ret, size);
            }
        }
        fclose(in);
    }
    return copy_out(def ? def : "", ret, size);
}
