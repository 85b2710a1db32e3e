/* Stand-in for vmultiDLL.dll, the client library of the vmulti virtual HID driver, which
 * exists only on Windows. Each report the service sends becomes one line, the call's name and
 * its bytes in hex, appended to the file that VMULTI_LOG names, or written to stdout. */
#include <stdio.h>
#include <stdlib.h>

static void log_report(const char *name, unsigned char first, int has_first, const unsigned char *bytes, int count)
{
    const char *path = getenv("VMULTI_LOG");
    FILE *out = path && *path ? fopen(path, "a") : stdout;
    if (!out)
        return;
    fputs(name, out);
    if (has_first)
        fprintf(out, " %02x", first);
    for (int i = 0; i < count; i++)
        fprintf(out, " %02x", bytes[i]);
    fputc('\n', out);
    if (out == stdout)
        fflush(out);
    else
        fclose(out);
}

void *connect_vmulit(void)
{
    return calloc(1, 64);
}

void release_vmuliti(void *vmulti)
{
    free(vmulti);
}

void vmulti_keyboard(void *vmulti, unsigned char modifier, const unsigned char *keys)
{
    log_report("vmulti_keyboard", modifier, 1, keys, 6);
}

void vmulti_media(void *vmulti, const unsigned char *media)
{
    log_report("vmulti_media", 0, 0, media, 4);
}

void vmulti_relative_mouse(void *vmulti, const unsigned char *data)
{
    log_report("vmulti_relative_mouse", 0, 0, data, 8);
}
