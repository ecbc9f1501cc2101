/*
 * Stand-in for the Windows host's native functions that PostInstall calls (winspool.drv,
 * kernel32.dll, setupapi.dll, advapi32.dll), for Linux only. It works on the machine folder named
 * by STUB_MACHINE_DIR (README.md): printers.txt, devices.txt, one file a port for what the printer
 * there received, and PORT.answer for what it answers. Strings come as UTF-8, as Mono marshals
 * them here, but for RegQueryValueEx's, which come as UTF-16.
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

/* As on Windows, closing INVALID_HANDLE_VALUE does nothing. */
int CloseHandle(char *handle)
{
    if (handle != (char *)-1)
        free(handle);
    return 1;
}

/* setupapi.dll: the USB printer devices present are the lines of devices.txt (PORT<TAB>HARDWAREID). */

#define MAX_DEVICES 64
#define ERROR_MORE_DATA 234
#define ERROR_FILE_NOT_FOUND 2

typedef struct
{
    int count;
    char port[MAX_DEVICES][256];
    char hardwareID[MAX_DEVICES][256];
} device_list;

typedef struct
{
    uint32_t cbSize;
    unsigned char ClassGuid[16];
    uint32_t DevInst;
    uintptr_t Reserved;
} SP_DEVINFO_DATA;

device_list *SetupDiGetClassDevs(void *classGuid, const char *enumerator, void *parent, uint32_t flags)
{
    char path[4096], line[1024];
    device_list *devices = calloc(1, sizeof(device_list));
    FILE *file;
    machine_path(path, sizeof path, "devices.txt");
    file = fopen(path, "r");
    while (file && devices->count < MAX_DEVICES && fgets(line, sizeof line, file))
    {
        char *hardwareID = strchr(line, '\t');
        if (!hardwareID)
            continue;
        *hardwareID++ = '\0';
        hardwareID[strcspn(hardwareID, "\t\r\n")] = '\0';
        snprintf(devices->port[devices->count], 256, "%.255s", line);
        snprintf(devices->hardwareID[devices->count], 256, "%.255s", hardwareID);
        devices->count++;
    }
    if (file)
        fclose(file);
    return devices;
}

int SetupDiEnumDeviceInfo(device_list *devices, int index, SP_DEVINFO_DATA *data)
{
    if (index < 0 || index >= devices->count)
        return 0;
    data->DevInst = (uint32_t)index;
    return 1;
}

/* SPDRP_HARDWAREID alone: a multi-string, its size in bytes with both terminators. */
int SetupDiGetDeviceRegistryProperty(device_list *devices, SP_DEVINFO_DATA *data, uint32_t property,
                                     uint32_t *type, char *buffer, uint32_t size, uint32_t *required)
{
    const char *hardwareID = devices->hardwareID[data->DevInst];
    uint32_t length = (uint32_t)strlen(hardwareID);
    if (property != 1)
        return 0;
    *required = length + 2;
    if (size < length + 2)
        return 0;
    memcpy(buffer, hardwareID, length);
    buffer[length] = buffer[length + 1] = '\0';
    *type = 7; /* REG_MULTI_SZ */
    return 1;
}

/* The device's registry key holds its port name alone. */
char *SetupDiOpenDevRegKey(device_list *devices, SP_DEVINFO_DATA *data, uint32_t scope, uint32_t profile,
                           uint32_t keyType, uint32_t access)
{
    return strdup(devices->port[data->DevInst]);
}

int SetupDiDestroyDeviceInfoList(device_list *devices)
{
    free(devices);
    return 1;
}

/* advapi32.dll */

int RegQueryValueEx(char *key, const uint16_t *name, int reserved, uint32_t *type, uint16_t *data, uint32_t *size)
{
    const char *portName = "PortName";
    uint32_t i, length = (uint32_t)strlen(key);
    for (i = 0; portName[i] || name[i]; i++)
        if (name[i] != (unsigned char)portName[i])
            return ERROR_FILE_NOT_FOUND;
    if (*size < (length + 1) * 2)
    {
        *size = (length + 1) * 2;
        return ERROR_MORE_DATA;
    }
    for (i = 0; i <= length; i++)
        data[i] = (unsigned char)key[i];
    *size = (length + 1) * 2;
    *type = 1; /* REG_SZ */
    return 0;
}

int RegCloseKey(char *key)
{
    free(key);
    return 0;
}
