/*
 * Stand-in for the Windows host's native functions that PostInstall calls (winspool.drv,
 * kernel32.dll), for Linux only. It works on the machine folder named by STUB_MACHINE_DIR
 * (README.md): printers.txt, one file a port for what the printer there received, and
 * PORT.answer for what it answers. Strings come as UTF-8, as Mono marshals them here.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    char port[256];
} printer;

static void machine_path(char *path, size_t size, const char *name)
{
    const char *dir = getenv("STUB_MACHINE_DIR");
    snprintf(path, size, "%s/%s", dir ? dir : ".", name);
}

static int append(const char *name, const void *data, uint32_t size, uint32_t *written)
{
    char path[4096];
    FILE *file;
    machine_path(path, sizeof path, name);
    file = fopen(path, "ab");
    if (!file)
        return 0;
    *written = (uint32_t)fwrite(data, 1, size, file);
    return fclose(file) == 0 && *written == size;
}

/* winspool.drv: a printer is known by its name in printers.txt (NAME<TAB>PORT<TAB>...). */

int OpenPrinter(const char *name, printer **handle, void *defaults)
{
    char path[4096], line[1024];
    FILE *file;
    *handle = NULL;
    machine_path(path, sizeof path, "printers.txt");
    file = fopen(path, "r");
    while (file && !*handle && fgets(line, sizeof line, file))
    {
        char *port = strchr(line, '\t');
        if (!port)
            continue;
        *port++ = '\0';
        port[strcspn(port, "\t\r\n")] = '\0';
        if (strcmp(line, name) == 0)
        {
            *handle = malloc(sizeof(printer));
            snprintf((*handle)->port, sizeof (*handle)->port, "%s", port);
        }
    }
    if (file)
        fclose(file);
    return *handle != NULL;
}

int ClosePrinter(printer *handle)
{
    free(handle);
    return 1;
}

int StartDocPrinter(printer *handle, uint32_t level, void *docInfo)
{
    return 1;
}

int EndDocPrinter(printer *handle)
{
    return 1;
}

int WritePrinter(printer *handle, const void *data, uint32_t size, uint32_t *written)
{
    return append(handle->port, data, size, written);
}

/* Hands out PORT.answer once: what is read is taken from the file, and an emptied file goes. */
int ReadPrinter(printer *handle, char *buffer, uint32_t size, uint32_t *read)
{
    char name[300], path[4096], rest[65536];
    size_t left;
    FILE *file;
    snprintf(name, sizeof name, "%s.answer", handle->port);
    machine_path(path, sizeof path, name);
    *read = 0;
    file = fopen(path, "rb");
    if (!file)
        return 1;
    *read = (uint32_t)fread(buffer, 1, size, file);
    left = fread(rest, 1, sizeof rest, file);
    fclose(file);
    if (left == 0)
        return remove(path) == 0;
    file = fopen(path, "wb");
    fwrite(rest, 1, left, file);
    return fclose(file) == 0;
}

/* kernel32.dll: a port such as LPT1 opens only where its file exists. */

void *CreateFile(const char *name, uint32_t access, uint32_t share, void *security, uint32_t creation,
                 uint32_t flags, void *template)
{
    char path[4096];
    FILE *file;
    machine_path(path, sizeof path, name);
    file = fopen(path, "rb");
    if (!file)
        return (void *)-1;
    fclose(file);
    return strdup(name);
}

int WriteFile(char *handle, const void *data, uint32_t size, uint32_t *written, void *overlapped)
{
    return append(handle, data, size, written);
}

int CloseHandle(char *handle)
{
    free(handle);
    return 1;
}
