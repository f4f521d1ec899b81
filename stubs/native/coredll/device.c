/*
 * Stand-in for the coredll.dll (Windows CE) entry points of the device program's DeviceSettings and
 * GUI (022_GUI): local/system time, time zone, display brightness and on/off (GetDC, ExtEscape),
 * the EEPROM driver "EER1:" (CreateFileW, DeviceIoControl), soft keyboard, fonts, cursor, keyboard
 * events, GetLastError.
 * The machine's clock is not changed: a time set is kept as an offset to it. Display, keyboard,
 * cursor and font calls record what they were asked (stub_device_state, for tests) and print it
 * on stderr; keyboard events also go into the X server's input (XTest). The EEPROM is the file
 * named by COREDLL_EEPROM; without it the image has no EEPROM driver (CreateFileW fails as on
 * such an image).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include <sys/time.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

#define INVALID_HANDLE 0xFFFFFFFFu
#define HANDLE_EEPROM 0x4545u
#define QUERYESCSUPPORT 8u
#define ESC_BRIGHTNESS 200100u
#define ESC_DISPLAY_ON 200110u
#define ESC_TEST_LUM 100999u
#define IOCTL_READ_BLK 0x800u /* the driver's block and byte reads share one layout here */

typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;
typedef struct { uint16_t wAddress, wBufLen; uint8_t *lpBuf; } EEPROM_PARAM;
typedef struct { uint32_t command, parm; } BRIGHTNESS_PARAM;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static int64_t g_clockOffsetMs;          /* set time minus the machine's time */
static uint8_t g_timeZone[172];          /* TIME_ZONE_INFORMATION as last set */
static int g_timeZoneSet;
static uint32_t g_brightness = 100;
static uint32_t g_displayOn = 1;
static uint32_t g_sipOn;
static int g_fonts;
static char g_lastFont[1024];
static int g_cursor;
static uint32_t g_lastError;

static void record(const char *what, long value)
{
    fprintf(stderr, "coredll: %s %ld\n", what, value);
    fflush(stderr);
}

/* Reads the device state the program set (0 brightness, 1 display on, 2 soft keyboard, 3 fonts added, 4 cursor). */
long stub_device_state(int index)
{
    long v[] = { (long)g_brightness, (long)g_displayOn, (long)g_sipOn, (long)g_fonts, (long)g_cursor };
    return index >= 0 && index < 5 ? v[index] : -1;
}

uint32_t GetLastError(void)
{
    return g_lastError;
}

static int64_t nowMs(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return (int64_t)tv.tv_sec * 1000 + tv.tv_usec / 1000;
}

static void toSystemTime(int64_t ms, int local, SYSTEMTIME *st)
{
    time_t t = (time_t)(ms / 1000);
    struct tm tm;
    if (local)
        localtime_r(&t, &tm);
    else
        gmtime_r(&t, &tm);
    st->wYear = tm.tm_year + 1900;
    st->wMonth = tm.tm_mon + 1;
    st->wDayOfWeek = tm.tm_wday;
    st->wDay = tm.tm_mday;
    st->wHour = tm.tm_hour;
    st->wMinute = tm.tm_min;
    st->wSecond = tm.tm_sec;
    st->wMilliseconds = ms % 1000;
}

static uint32_t setTime(const SYSTEMTIME *st, int local)
{
    struct tm tm;
    time_t t;
    if (st == NULL || st->wMonth < 1 || st->wMonth > 12 || st->wDay < 1 || st->wDay > 31) {
        g_lastError = 87; /* ERROR_INVALID_PARAMETER */
        return 0;
    }
    memset(&tm, 0, sizeof tm);
    tm.tm_year = st->wYear - 1900;
    tm.tm_mon = st->wMonth - 1;
    tm.tm_mday = st->wDay;
    tm.tm_hour = st->wHour;
    tm.tm_min = st->wMinute;
    tm.tm_sec = st->wSecond;
    tm.tm_isdst = -1;
    t = local ? mktime(&tm) : timegm(&tm);
    pthread_mutex_lock(&g_lock);
    g_clockOffsetMs = (int64_t)t * 1000 + st->wMilliseconds - nowMs();
    pthread_mutex_unlock(&g_lock);
    record(local ? "SetLocalTime" : "SetSystemTime", (long)t);
    return 1;
}

void GetLocalTime(SYSTEMTIME *st) { toSystemTime(nowMs() + g_clockOffsetMs, 1, st); }
void GetSystemTime(SYSTEMTIME *st) { toSystemTime(nowMs() + g_clockOffsetMs, 0, st); }
uint32_t SetLocalTime(const SYSTEMTIME *st) { return setTime(st, 1); }
uint32_t SetSystemTime(const SYSTEMTIME *st) { return setTime(st, 0); }

int SetTimeZoneInformation(const void *tzi)
{
    pthread_mutex_lock(&g_lock);
    memcpy(g_timeZone, tzi, sizeof g_timeZone);
    g_timeZoneSet = 1;
    pthread_mutex_unlock(&g_lock);
    record("SetTimeZoneInformation bias", (long)*(const int32_t *)tzi);
    return 1;
}

/* Returns TIME_ZONE_ID_UNKNOWN (0) and UTC until a time zone is set. */
int GetTimeZoneInformation(void *tzi)
{
    pthread_mutex_lock(&g_lock);
    if (g_timeZoneSet)
        memcpy(tzi, g_timeZone, sizeof g_timeZone);
    else
        memset(tzi, 0, sizeof g_timeZone);
    pthread_mutex_unlock(&g_lock);
    return 0;
}

uint32_t GetDC(uint32_t hwnd) { (void)hwnd; return 1; }
int ReleaseDC(uint32_t hdc, uint32_t hwnd) { (void)hdc; (void)hwnd; return 1; }

int ExtEscape(uint32_t hdc, uint32_t nEscape, uint32_t cbInput, void *lpInData, uint32_t cbOutput, void *lpOutData)
{
    (void)hdc;
    switch (nEscape) {
    case QUERYESCSUPPORT: {
        uint32_t code = *(uint32_t *)lpInData;
        return code == ESC_BRIGHTNESS || code == ESC_DISPLAY_ON || code == ESC_TEST_LUM;
    }
    case ESC_BRIGHTNESS: {
        BRIGHTNESS_PARAM *p = (BRIGHTNESS_PARAM *)lpInData;
        if (p->command == 1) {
            g_brightness = p->parm;
            record("brightness", (long)g_brightness);
        } else if (cbOutput >= 4) {
            *(uint32_t *)lpOutData = g_brightness;
        }
        return 1;
    }
    case ESC_DISPLAY_ON:
        /* The program passes the on/off state in the input size. */
        g_displayOn = cbInput;
        record("display on", (long)g_displayOn);
        return 1;
    default:
        return 0;
    }
}

static FILE *g_eeprom;

uint32_t CreateFileW(const char *name, uint32_t access, uint32_t share, uint32_t security, uint32_t creation, uint32_t flags, uint32_t tmpl)
{
    const char *file = getenv("COREDLL_EEPROM");
    (void)access; (void)share; (void)security; (void)creation; (void)flags; (void)tmpl;
    if (name != NULL && strcmp(name, "EER1:") == 0 && file != NULL) {
        pthread_mutex_lock(&g_lock);
        if (g_eeprom == NULL)
            g_eeprom = fopen(file, "r+b");
        pthread_mutex_unlock(&g_lock);
        if (g_eeprom != NULL)
            return HANDLE_EEPROM;
    }
    g_lastError = 2; /* ERROR_FILE_NOT_FOUND */
    return INVALID_HANDLE;
}

int CloseHandle(uint32_t h)
{
    return h == HANDLE_EEPROM;
}

/* EEPROM block and byte reads: the input names the address and length and points at the buffer. */
int DeviceIoControl(uint32_t h, uint32_t code, EEPROM_PARAM *in, uint32_t inSize, void *out, uint32_t outSize, uint32_t *returned, void *overlapped)
{
    size_t n;
    (void)code; (void)inSize; (void)out; (void)outSize; (void)overlapped;
    if (h != HANDLE_EEPROM || in == NULL || in->lpBuf == NULL) {
        g_lastError = 6; /* ERROR_INVALID_HANDLE */
        return 0;
    }
    pthread_mutex_lock(&g_lock);
    memset(in->lpBuf, 0xFF, in->wBufLen);
    fseek(g_eeprom, in->wAddress, SEEK_SET);
    n = fread(in->lpBuf, 1, in->wBufLen, g_eeprom);
    pthread_mutex_unlock(&g_lock);
    if (returned != NULL)
        *returned = (uint32_t)n;
    return 1;
}

int SipShowIM(uint32_t on)
{
    g_sipOn = on;
    record("soft keyboard", (long)on);
    return 1;
}

static void devicePath(const char *name, char *path, size_t size)
{
    size_t i;
    strncpy(path, name, size - 1);
    path[size - 1] = '\0';
    for (i = 0; path[i] != '\0'; i++)
        if (path[i] == '\\')
            path[i] = '/';
}

/* A font file that exists is added (the count of fonts added is returned, as by the device). */
int AddFontResource(const char *name)
{
    char path[sizeof g_lastFont];
    devicePath(name, path, sizeof path);
    if (access(path, R_OK) != 0) {
        g_lastError = 2;
        return 0;
    }
    pthread_mutex_lock(&g_lock);
    strcpy(g_lastFont, path);
    g_fonts++;
    pthread_mutex_unlock(&g_lock);
    record("font added", (long)g_fonts);
    return 1;
}

int RemoveFontResource(const char *name)
{
    (void)name;
    pthread_mutex_lock(&g_lock);
    if (g_fonts == 0) {
        pthread_mutex_unlock(&g_lock);
        g_lastError = 2;
        return 0;
    }
    g_fonts--;
    pthread_mutex_unlock(&g_lock);
    record("font removed", (long)g_fonts);
    return 1;
}

int LoadCursorW(int instance, int name) { (void)instance; return name; }

int SetCursor(int cursor)
{
    int old = g_cursor;
    g_cursor = cursor;
    return old;
}

/* The virtual keys of the panel's numerical keyboard as X key symbols (US layout, as Xvfb has it). */
static KeySym key_symbol(uint8_t vk)
{
    if (vk >= 0x30 && vk <= 0x39)
        return XK_0 + (vk - 0x30);
    switch (vk) {
    case 0x08: return XK_BackSpace;
    case 0x0D: return XK_Return;
    case 0x10: return XK_Shift_L;
    case 0x6D: return XK_minus;
    case 0x6E: return XK_period;
    case 0xBA: return XK_semicolon;
    }
    return NoSymbol;
}

/* The key goes into the X server's input (XTest), as a hardware key into the system's: the window that
 * has the focus gets it. A key given down only (as the keyboard's keys are) is not held, since the X
 * server would repeat it and take its next press for none: it is pressed and released at once, as the
 * device types such a key once; Shift is held until it is released. */
void keybd_event(uint8_t vk, uint8_t scan, uint32_t flags, uint32_t extra)
{
    static Display *display;
    KeySym symbol = key_symbol(vk);
    (void)scan; (void)extra;
    record(flags & 2 ? "key up" : "key down", (long)vk);
    pthread_mutex_lock(&g_lock);
    if (display == NULL)
        display = XOpenDisplay(NULL);
    if (display != NULL && symbol != NoSymbol) {
        KeyCode code = XKeysymToKeycode(display, symbol);
        if (symbol == XK_Shift_L)
            XTestFakeKeyEvent(display, code, !(flags & 2), CurrentTime);
        else if (!(flags & 2)) {
            XTestFakeKeyEvent(display, code, True, CurrentTime);
            XTestFakeKeyEvent(display, code, False, CurrentTime);
        }
        XFlush(display);
    }
    pthread_mutex_unlock(&g_lock);
}
