/* Stand-in for the device's hardware library MNCFHWLib.dll (GPIO lines of the XScale board).
 * Each GPIO keeps its direction and level in memory; every set is also appended to a history
 * ("<pin>:<O|I><level> " per change), so a reset or loader-entry sequence can be observed:
 * GPIOStubLevel(pin), GPIOStubDirection(pin), GPIOStubHistory(buf, len), GPIOStubClear().
 * Where the environment names a file in MNCFHWLIB_RECORD, each change is also appended there as a line
 * "<pin>:<O|I><level>": the lines the board wires to other chips (e.g. the BCU's reset) are seen there. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define GPIO_COUNT 128
#define HANDLE_COUNT 64

static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;
static int s_level[GPIO_COUNT];
static int s_output[GPIO_COUNT];
static struct { int used; unsigned mode; int pin; } s_handle[HANDLE_COUNT];
static char s_history[8192];

unsigned GPIOCreate(unsigned dwMode)
{
    unsigned h = 0;
    pthread_mutex_lock(&s_lock);
    for (int i = 1; i < HANDLE_COUNT; i++)
        if (!s_handle[i].used) { s_handle[i].used = 1; s_handle[i].mode = dwMode; s_handle[i].pin = -1; h = i; break; }
    pthread_mutex_unlock(&s_lock);
    return h;
}

static int valid(unsigned h) { return h > 0 && h < HANDLE_COUNT && s_handle[h].used; }

int GPIOActivate(unsigned dwHandle, unsigned dwGpioNumber)
{
    int rc = -1;
    pthread_mutex_lock(&s_lock);
    if (valid(dwHandle) && dwGpioNumber < GPIO_COUNT) { s_handle[dwHandle].pin = dwGpioNumber; rc = 1; }
    pthread_mutex_unlock(&s_lock);
    return rc;
}

/* output mode drives the level; input mode releases the line and keeps the last output level */
int GPIOSet(unsigned dwHandle, int boState)
{
    int rc = -1;
    pthread_mutex_lock(&s_lock);
    if (valid(dwHandle) && s_handle[dwHandle].pin >= 0) {
        int pin = s_handle[dwHandle].pin;
        s_output[pin] = s_handle[dwHandle].mode != 0;
        if (s_output[pin]) s_level[pin] = boState ? 1 : 0;
        size_t n = strlen(s_history);
        if (n + 16 < sizeof(s_history))
            snprintf(s_history + n, sizeof(s_history) - n, "%d:%c%d ", pin, s_output[pin] ? 'O' : 'I', s_level[pin]);
        FILE *f = getenv("MNCFHWLIB_RECORD") ? fopen(getenv("MNCFHWLIB_RECORD"), "a") : NULL;
        if (f) { fprintf(f, "%d:%c%d\n", pin, s_output[pin] ? 'O' : 'I', s_level[pin]); fclose(f); }
        rc = 1;
    }
    pthread_mutex_unlock(&s_lock);
    return rc;
}

int GPIOGet(unsigned dwHandle)
{
    int rc = -1;
    pthread_mutex_lock(&s_lock);
    if (valid(dwHandle) && s_handle[dwHandle].pin >= 0) rc = s_level[s_handle[dwHandle].pin];
    pthread_mutex_unlock(&s_lock);
    return rc;
}

int GPIODeActivate(unsigned dwHandle)
{
    int rc = -1;
    pthread_mutex_lock(&s_lock);
    if (valid(dwHandle)) { s_handle[dwHandle].pin = -1; rc = 1; }
    pthread_mutex_unlock(&s_lock);
    return rc;
}

int GPIOClose(unsigned dwHandle)
{
    int rc = -1;
    pthread_mutex_lock(&s_lock);
    if (valid(dwHandle)) { s_handle[dwHandle].used = 0; rc = 1; }
    pthread_mutex_unlock(&s_lock);
    return rc;
}

int GPIOStubLevel(unsigned pin) { return pin < GPIO_COUNT ? s_level[pin] : -1; }
int GPIOStubDirection(unsigned pin) { return pin < GPIO_COUNT ? s_output[pin] : -1; }

int GPIOStubHistory(char *buf, int len)
{
    pthread_mutex_lock(&s_lock);
    int n = snprintf(buf, len, "%s", s_history);
    pthread_mutex_unlock(&s_lock);
    return n;
}

void GPIOStubClear(void)
{
    pthread_mutex_lock(&s_lock);
    s_history[0] = 0;
    pthread_mutex_unlock(&s_lock);
}
