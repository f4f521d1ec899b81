/*
 * Stand-in for user32.dll's PostMessage, through which the preview (024, PreviewWnd) reports to the
 * designer window that hosts it (PWM_SELECTIONCHANGED with page and element, PWM_CLOSED).
 * No host window can receive it here: each message is recorded (stub_user32_posted, for tests) and
 * printed on standard error as "PostMessage <hwnd> <msg> <wParam> <lParam>".
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>

#define RECORDED 256

struct posted {
    intptr_t hwnd;
    int32_t msg, wparam, lparam;
};

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static struct posted g_posted[RECORDED];
static int32_t g_count;               /* messages posted since the start */

int32_t PostMessage(intptr_t hwnd, int32_t msg, int32_t wparam, int32_t lparam)
{
    pthread_mutex_lock(&g_lock);
    g_posted[g_count % RECORDED] = (struct posted){ hwnd, msg, wparam, lparam };
    g_count++;
    pthread_mutex_unlock(&g_lock);
    fprintf(stderr, "PostMessage %ld 0x%04X %d %d\n", (long)hwnd, (unsigned)msg, wparam, lparam);
    return hwnd != 0;
}

/* Number of messages posted so far; with index < that number, copies out the message of that index. */
int32_t stub_user32_posted(int32_t index, intptr_t *hwnd, int32_t *msg, int32_t *wparam, int32_t *lparam)
{
    pthread_mutex_lock(&g_lock);
    if (index >= 0 && index < g_count && index >= g_count - RECORDED) {
        struct posted *p = &g_posted[index % RECORDED];
        *hwnd = p->hwnd;
        *msg = p->msg;
        *wparam = p->wparam;
        *lparam = p->lparam;
    }
    index = g_count;
    pthread_mutex_unlock(&g_lock);
    return index;
}
