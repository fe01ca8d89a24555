/* Stand-in for user32 (Windows is not here): the low-level keyboard hook, keybd_event, the
 * display mode and ExitWindowsEx.
 * - The tablet's keys arrive on standard input, one key a line as its scan code in hex, "e0"
 *   first for an extended key (e001 Fn, e020 mute, e02e volume down, e030 volume up, e041 S3);
 *   a thread passes each to the hook as key down, then key up.
 * - keybd_event passes its key to the hook at once, on the calling thread, as Windows does with
 *   injected input.
 * - The volume keys change the sound endpoint that the CoreAudioApi stand-in reads, as the
 *   Windows shell does.
 * - One display mode; $DISPLAY_ORIENTATION (0..3) gives its orientation at start.
 * - ExitWindowsEx only records the request: this machine is never restarted. */
#include <pthread.h>
#include <stdint.h>
#include <string.h>
#include <time.h>
#include "stublog.h"

#define WM_KEYDOWN 0x0100
#define WM_KEYUP 0x0101
#define LLKHF_EXTENDED 0x01
#define LLKHF_INJECTED 0x10
#define LLKHF_UP 0x80
#define KEYEVENTF_EXTENDEDKEY 0x1
#define KEYEVENTF_KEYUP 0x2
#define VK_VOLUME_MUTE 0xAD
#define VK_VOLUME_DOWN 0xAE
#define VK_VOLUME_UP 0xAF
#define DM_DISPLAYORIENTATION 0x00000080

typedef struct {
    uint32_t vkCode, scanCode, flags, time;
    uintptr_t dwExtraInfo;
} KBDLLHOOKSTRUCT;

typedef intptr_t (*HOOKPROC)(int code, uintptr_t wparam, intptr_t lparam);

static HOOKPROC hook;
static pthread_t reader;
static int reader_started;

static void endpoint_key(uint32_t vk)
{
    char path[4096];
    const char *env = getenv("COREAUDIO_ENDPOINT");
    int level = 100, mute = 0;
    FILE *f;
    if (vk != VK_VOLUME_MUTE && vk != VK_VOLUME_DOWN && vk != VK_VOLUME_UP)
        return;
    snprintf(path, sizeof path, "%s", (env && *env) ? env : getenv("HOME"));
    if (!(env && *env))
        strncat(path, "/.coreaudio-endpoint", sizeof path - strlen(path) - 1);
    if ((f = fopen(path, "r"))) {
        if (fscanf(f, "%d %d", &level, &mute) != 2)
            level = 100, mute = 0;
        fclose(f);
    }
    if (vk == VK_VOLUME_MUTE)
        mute = !mute;
    else
        level += (vk == VK_VOLUME_UP) ? 2 : -2;
    level = level < 0 ? 0 : level > 100 ? 100 : level;
    if ((f = fopen(path, "w"))) {
        fprintf(f, "%d %d\n", level, mute);
        fclose(f);
    }
}

static void send_key(uint32_t vk, uint32_t scan, uint32_t flags)
{
    KBDLLHOOKSTRUCT key = { vk, scan, flags, (uint32_t)clock(), 0 };
    int up = (flags & LLKHF_UP) != 0;
    stub_log("user32: key vk 0x%02x scan 0x%02x%s %s", vk, scan, (flags & LLKHF_EXTENDED) ? " extended" : "", up ? "up" : "down");
    if (hook)
        hook(0, up ? WM_KEYUP : WM_KEYDOWN, (intptr_t)&key);
    if (!up)
        endpoint_key(vk);
}

static void *read_keys(void *arg)
{
    char line[64];
    while (fgets(line, sizeof line, stdin)) {
        unsigned code;
        uint32_t flags = 0, vk = 0xFF;
        if (sscanf(line, "%x", &code) != 1)
            continue;
        if ((code & 0xFF00) == 0xE000) {
            flags = LLKHF_EXTENDED;
            vk = (code & 0xFF) == 0x20 ? VK_VOLUME_MUTE : (code & 0xFF) == 0x2E ? VK_VOLUME_DOWN : (code & 0xFF) == 0x30 ? VK_VOLUME_UP : 0xFF;
        }
        send_key(vk, code & 0xFF, flags);
        send_key(vk, code & 0xFF, flags | LLKHF_UP);
    }
    return NULL;
}

void *SetWindowsHookEx(int id, HOOKPROC proc, void *module, uint32_t thread)
{
    hook = proc;
    if (!reader_started) {
        reader_started = 1;
        pthread_create(&reader, NULL, read_keys, NULL);
        pthread_detach(reader);
    }
    return (void *)1;
}

intptr_t CallNextHookEx(void *hhk, int code, uintptr_t wparam, intptr_t lparam)
{
    return 0;
}

int UnhookWindowsHookEx(void *hhk)
{
    hook = NULL;
    return 1;
}

void keybd_event(uint8_t vk, uint8_t scan, uint32_t flags, uintptr_t extra)
{
    send_key(vk, scan, LLKHF_INJECTED | ((flags & KEYEVENTF_EXTENDEDKEY) ? LLKHF_EXTENDED : 0) | ((flags & KEYEVENTF_KEYUP) ? LLKHF_UP : 0));
}

typedef struct {
    char dmDeviceName[32];
    int16_t dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    int32_t dmFields, dmPositionX, dmPositionY, dmDisplayOrientation, dmDisplayFixedOutput;
    int16_t dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    char dmFormName[32];
    int16_t dmLogPixels;
    int32_t dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
    int32_t dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2;
    int32_t dmPanningWidth, dmPanningHeight;
} DEVMODEA;

static DEVMODEA mode;

static DEVMODEA *current_mode(void)
{
    if (!mode.dmPelsWidth) {
        const char *env = getenv("DISPLAY_ORIENTATION");
        mode.dmDisplayOrientation = env ? atoi(env) & 3 : 0;
        mode.dmPelsWidth = (mode.dmDisplayOrientation & 1) ? 768 : 1366;
        mode.dmPelsHeight = (mode.dmDisplayOrientation & 1) ? 1366 : 768;
        mode.dmBitsPerPel = 32;
        mode.dmDisplayFrequency = 60;
        strcpy(mode.dmDeviceName, "\\\\.\\DISPLAY1");
    }
    return &mode;
}

int EnumDisplaySettings(const char *device, int mode_num, DEVMODEA *dm)
{
    int16_t size = dm->dmSize;
    *dm = *current_mode();
    dm->dmSize = size;
    return 1;
}

int ChangeDisplaySettings(DEVMODEA *dm, uint32_t flags)
{
    DEVMODEA *m = current_mode();
    if (dm->dmFields & DM_DISPLAYORIENTATION) {
        m->dmDisplayOrientation = dm->dmDisplayOrientation & 3;
        m->dmPelsWidth = dm->dmPelsWidth;
        m->dmPelsHeight = dm->dmPelsHeight;
    }
    stub_log("user32: ChangeDisplaySettings orientation %d, %dx%d", m->dmDisplayOrientation, m->dmPelsWidth, m->dmPelsHeight);
    return 0; /* DISP_CHANGE_SUCCESSFUL */
}

int ExitWindowsEx(uint32_t flags, uint32_t reason)
{
    stub_log("user32: ExitWindowsEx(0x%x): Windows restart requested; this machine is not restarted", flags);
    return 1;
}
