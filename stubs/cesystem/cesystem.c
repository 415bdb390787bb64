/*
 * Stand-in for the Windows CE system libraries of the terminal: coredll.dll, XPDAAPI.dll (the
 * maker's device API: dial-up, device id), ole32.dll (CoCreateGuid) and VPOS312.dll (the terminal's
 * real-time clock). They cannot be had on this machine, so OpenNETCFbyWELBEZO and VPOS call
 * this library instead: Mono maps the four names to libcesystem.so through the <dllmap> lines in
 * OpenNETCFbyWELBEZO.dll.config and VPOS.dll.config. Every function the two parts import answers
 * from plain device state kept in memory for the life of the process: a switch turned on reads back
 * on, the GUID that was set is the GUID read. This machine's own clock and power are never touched.
 * Built by the OpenNETCFbyWELBEZO project with gcc.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/sysinfo.h>
#include <unistd.h>

#define TRUE 1
#define FALSE 0
#define INVALID_HANDLE_VALUE ((intptr_t)-1)
#define IOCTL_HAL(function) ((0x101u << 16) | ((function) << 2))
#define IOCTL_GET_GUID IOCTL_HAL(2049)
#define IOCTL_SET_GUID IOCTL_HAL(2050)
#define IOCTL_ERASE_GUID IOCTL_HAL(2051)
#define REPORT_STATE 0xFF /* the input byte that asks a switch for its state */

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* KernelIoControl: the last value written under each control code (switches, selects, levels). */
static struct { uint32_t code, value; } switches[128];
static int switch_count;
static uint8_t guid[16] = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF,
                            0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }; /* erased */

/* Drivers opened with CreateFile, and events: a handle is its slot number plus one. */
enum kind { FREE, USB_HOST_DRIVER, SDIO_HOST_DRIVER, EVENT };
static enum kind handles[64];
static int wlan_power;

/* Battery: the terminal stands in its cradle, on mains power, charging. */
static uint8_t ac_line = 1, battery_percent = 80;

static intptr_t ras_connection;
static intptr_t ras_next_handle = 0x100;
static uint8_t clock_fields[6]; /* the last time set: year, month, day, hour, minute, second */

static uint32_t *switch_of(uint32_t code)
{
    for (int i = 0; i < switch_count; i++)
        if (switches[i].code == code)
            return &switches[i].value;
    if (switch_count == (int)(sizeof switches / sizeof switches[0]))
        return NULL;
    switches[switch_count].code = code;
    switches[switch_count].value = 0;
    return &switches[switch_count++].value;
}

int KernelIoControl(uint32_t code, void *in, uint32_t in_size, void *out, uint32_t out_size,
                    uint32_t *returned)
{
    int result = TRUE;
    uint32_t written = 0;
    pthread_mutex_lock(&lock);
    if (code == IOCTL_GET_GUID || code == IOCTL_SET_GUID) {
        if (code == IOCTL_SET_GUID && in_size >= 16)
            memcpy(guid, in, 16);
        written = out_size < 16 ? out_size : 16;
        if (out)
            memcpy(out, guid, written);
    } else if (code == IOCTL_ERASE_GUID) {
        memset(guid, 0xFF, sizeof guid);
    } else if (in && in_size > 0) {
        uint32_t *value = switch_of(code);
        if (value == NULL) {
            result = FALSE;
        } else if (((uint8_t *)in)[0] == REPORT_STATE) {
            written = out_size < 4 ? out_size : 4;
            if (out)
                memcpy(out, value, written); /* little-endian, as the callers read it */
        } else {
            *value = 0;
            memcpy(value, in, in_size < 4 ? in_size : 4);
        }
    }
    /* Codes without buffers (reset, enable/disable lines) only take the command. */
    if (returned)
        *returned = written;
    pthread_mutex_unlock(&lock);
    return result;
}

/* Same layout as SYSTEM_POWER_STATUS_EX in VPOS.DeviceCtrl and RENVIMEX. */
struct power_status {
    uint8_t ACLineStatus, BatteryFlag, BatteryLifePercent, Reserved1;
    uint32_t BatteryLifeTime, BatteryFullLifeTime;
    uint8_t Reserved2, BackupBatteryFlag, BackupBatteryLifePercent, Reserved3;
    uint32_t BackupBatteryLifeTime, BackupBatteryFullLifeTime;
};

int GetSystemPowerStatusEx(struct power_status *status, int update)
{
    (void)update;
    memset(status, 0, sizeof *status);
    status->ACLineStatus = ac_line;
    /* BATTERY_FLAG_HIGH 1, LOW 2, CRITICAL 4, CHARGING 8 */
    status->BatteryFlag = (battery_percent > 66 ? 1 : battery_percent < 5 ? 4 : battery_percent < 33 ? 2 : 0)
                          | (ac_line && battery_percent < 100 ? 8 : 0);
    status->BatteryLifePercent = battery_percent;
    status->BatteryLifeTime = 0xFFFFFFFF; /* unknown while on mains power */
    status->BatteryFullLifeTime = 0xFFFFFFFF;
    status->BackupBatteryFlag = 1;
    status->BackupBatteryLifePercent = 100;
    status->BackupBatteryLifeTime = 0xFFFFFFFF;
    status->BackupBatteryFullLifeTime = 0xFFFFFFFF;
    return TRUE;
}

struct memory_status {
    uint32_t dwLength, dwMemoryLoad, dwTotalPhys, dwAvailPhys, dwTotalPageFile, dwAvailPageFile,
        dwTotalVirtual, dwAvailVirtual;
};

/* The terminal has 128 MB of RAM and a 32 MB address space per process, and no page file; how
 * much of it is free follows this machine's memory load. */
#define TERMINAL_RAM (128u << 20)
#define PROCESS_SPACE (32u << 20)

void GlobalMemoryStatus(struct memory_status *status)
{
    struct sysinfo info = { 0 };
    uint32_t load = 0;
    if (sysinfo(&info) == 0 && info.totalram > 0)
        load = (uint32_t)(100 - (unsigned long long)(info.freeram + info.bufferram) * 100 / info.totalram);
    memset(status, 0, sizeof *status);
    status->dwLength = sizeof *status;
    status->dwMemoryLoad = load;
    status->dwTotalPhys = TERMINAL_RAM;
    status->dwAvailPhys = TERMINAL_RAM / 100 * (100 - load);
    status->dwTotalVirtual = PROCESS_SPACE;
    status->dwAvailVirtual = PROCESS_SPACE / 100 * (100 - load);
}

int GetSystemMemoryDivision(uint32_t *store_pages, uint32_t *ram_pages, uint32_t *page_size)
{
    struct memory_status memory;
    GlobalMemoryStatus(&memory);
    *page_size = (uint32_t)sysconf(_SC_PAGESIZE);
    *ram_pages = memory.dwTotalPhys / *page_size;
    *store_pages = 0; /* no object store: files live on this machine's disk */
    return TRUE;
}

static intptr_t new_handle(enum kind kind)
{
    for (int i = 0; i < (int)(sizeof handles / sizeof handles[0]); i++)
        if (handles[i] == FREE) {
            handles[i] = kind;
            return i + 1;
        }
    return INVALID_HANDLE_VALUE;
}

static int kind_of(intptr_t handle)
{
    if (handle < 1 || handle > (intptr_t)(sizeof handles / sizeof handles[0]))
        return FREE;
    return handles[handle - 1];
}

/* Opens a device driver by its CE name; the terminal has the USB host (UBI1:) and SDIO (SDH5:) ones. */
intptr_t CreateFile(const char *name, uint32_t access, int32_t share, int32_t security,
                    int32_t disposition, int32_t flags, int32_t template_file)
{
    intptr_t handle = INVALID_HANDLE_VALUE;
    (void)access, (void)share, (void)security, (void)disposition, (void)flags, (void)template_file;
    pthread_mutex_lock(&lock);
    if (name && strcmp(name, "UBI1:") == 0)
        handle = new_handle(USB_HOST_DRIVER);
    else if (name && strcmp(name, "SDH5:") == 0)
        handle = new_handle(SDIO_HOST_DRIVER);
    pthread_mutex_unlock(&lock);
    return handle;
}

/* The USB host driver takes 4-byte commands 08 FF n 00 (n = 1 host on, 2 off) and counts them. */
int WriteFile(int32_t handle, const uint8_t *buffer, int32_t length, int32_t *written, int32_t overlapped)
{
    int result = FALSE;
    (void)overlapped;
    pthread_mutex_lock(&lock);
    *written = 0;
    if (kind_of(handle) == USB_HOST_DRIVER && length == 4 && buffer[0] == 8 && buffer[1] == 0xFF
        && (buffer[2] == 1 || buffer[2] == 2)) {
        *written = 1;
        result = TRUE;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* The SDIO host driver switches the WLAN card: code 1 on, 2 off, 0 reports the state (4 bytes). */
int DeviceIoControl(intptr_t handle, uint32_t code, void *in, uint32_t in_size, void *out,
                    uint32_t out_size, uint32_t *returned, void *overlapped)
{
    int result = FALSE;
    (void)in, (void)in_size, (void)overlapped;
    pthread_mutex_lock(&lock);
    if (returned)
        *returned = 0;
    if (kind_of(handle) == SDIO_HOST_DRIVER && code <= 2) {
        if (code == 0 && out && out_size >= 4) {
            uint32_t state = (uint32_t)wlan_power;
            memcpy(out, &state, 4);
            if (returned)
                *returned = 4;
        } else if (code != 0) {
            wlan_power = code == 1;
        }
        result = TRUE;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* Nothing here waits on an event: they are only created, set and closed. */
intptr_t CreateEvent(void *attributes, int manual_reset, int initial_state, const char *name)
{
    intptr_t handle;
    (void)attributes, (void)manual_reset, (void)initial_state, (void)name;
    pthread_mutex_lock(&lock);
    handle = new_handle(EVENT);
    pthread_mutex_unlock(&lock);
    return handle == INVALID_HANDLE_VALUE ? 0 : handle;
}

/* EVENT_PULSE 1, EVENT_RESET 2, EVENT_SET 3 */
int EventModify(intptr_t handle, uint32_t function)
{
    int result = FALSE;
    pthread_mutex_lock(&lock);
    if (kind_of(handle) == EVENT && function >= 1 && function <= 3)
        result = TRUE;
    pthread_mutex_unlock(&lock);
    return result;
}

int CloseHandle(intptr_t handle)
{
    int result = FALSE;
    pthread_mutex_lock(&lock);
    if (kind_of(handle) != FREE) {
        handles[handle - 1] = FREE;
        result = TRUE;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* VK_OFF switches the terminal off; this machine stays on. */
void keybd_event(uint8_t virtual_key, uint8_t scan, int32_t flags, int32_t extra)
{
    (void)virtual_key, (void)scan, (void)flags, (void)extra;
}

static int set_clock(int year, int month, int day, int hour, int minute, int second)
{
    if (year < 2000 || year > 2099 || month < 1 || month > 12 || day < 1 || day > 31 || hour > 23
        || minute > 59 || second > 59)
        return FALSE;
    pthread_mutex_lock(&lock);
    clock_fields[0] = (uint8_t)(year - 2000);
    clock_fields[1] = (uint8_t)month;
    clock_fields[2] = (uint8_t)day;
    clock_fields[3] = (uint8_t)hour;
    clock_fields[4] = (uint8_t)minute;
    clock_fields[5] = (uint8_t)second;
    pthread_mutex_unlock(&lock);
    return TRUE;
}

struct system_time {
    uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
};

int SetLocalTime(const struct system_time *time)
{
    return set_clock(time->wYear, time->wMonth, time->wDay, time->wHour, time->wMinute, time->wSecond);
}

/* VPOS312.dll: the clock in 7 BCD bytes YY MM DD hh mm ss 00; 0 = set, 1 = not a valid time. */
int Lib_SetDateTime(const uint8_t *bcd)
{
    int field[6];
    for (int i = 0; i < 6; i++) {
        if ((bcd[i] >> 4) > 9 || (bcd[i] & 0x0F) > 9)
            return 1;
        field[i] = (bcd[i] >> 4) * 10 + (bcd[i] & 0x0F);
    }
    return set_clock(2000 + field[0], field[1], field[2], field[3], field[4], field[5]) ? 0 : 1;
}

/* A new GUID from the system's random source. The import is declared PreserveSig = false, which
 * Mono does not apply to platform calls: it calls for the GUID itself as the return value. */
struct guid {
    uint8_t bytes[16];
};

struct guid CoCreateGuid(void)
{
    struct guid new_guid = { { 0 } };
    FILE *random = fopen("/dev/urandom", "rb");
    if (random) {
        if (fread(new_guid.bytes, 1, 16, random) != 16)
            memset(new_guid.bytes, 0, 16);
        fclose(random);
    }
    new_guid.bytes[7] = (new_guid.bytes[7] & 0x0F) | 0x40; /* version 4 */
    new_guid.bytes[8] = (new_guid.bytes[8] & 0x3F) | 0x80;
    return new_guid;
}

/* The device id is this machine's id (/etc/machine-id, 32 hex digits). */
int f_bGetDeviceID(uint8_t *device_id)
{
    unsigned int byte;
    FILE *file = fopen("/etc/machine-id", "r");
    int i = 0;
    if (file == NULL)
        return FALSE;
    while (i < 16 && fscanf(file, "%2x", &byte) == 1)
        device_id[i++] = (uint8_t)byte;
    fclose(file);
    return i == 16;
}

/* Dial-up (RAS) through the modem: one connection at a time; 0 = success. */
int RasConnect(const char *entry_name, const char *user, const char *password, void *window,
               intptr_t *connection)
{
    (void)user, (void)password, (void)window;
    if (entry_name == NULL || entry_name[0] == '\0')
        return 623; /* ERROR_CANNOT_FIND_PHONEBOOK_ENTRY */
    pthread_mutex_lock(&lock);
    ras_connection = ras_next_handle++;
    *connection = ras_connection;
    pthread_mutex_unlock(&lock);
    return 0;
}

int RasDisconnect(intptr_t *connection)
{
    int result = 6; /* ERROR_INVALID_HANDLE */
    pthread_mutex_lock(&lock);
    if (*connection != 0 && *connection == ras_connection) {
        ras_connection = 0;
        *connection = 0;
        result = 0;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* 1 = connected */
int GetRasStatus(intptr_t *connection)
{
    return *connection != 0 && *connection == ras_connection;
}

int ReBindAdapter(const char *interface_name)
{
    return interface_name == NULL ? 87 /* ERROR_INVALID_PARAMETER */ : 0;
}
