/*
 * Stand-in for user32.dll's PostMessage, through which the preview (024, PreviewWnd) and the designer
 * (023, PreviewProxy) talk across their processes (PWM_NEWIMAGE, PWM_GOTO, WM_CLOSE to the preview;
 * PWM_SELECTIONCHANGED with page and element, PWM_CLOSED to the designer).
 * A window handle of Mono's Windows Forms is an X window: the message goes to it as the X client message
 * by which Mono posts its own messages, so that it arrives in the window procedure of the process that owns
 * the window. Each message is also recorded (stub_user32_posted, for tests) and printed on standard error as
 * "PostMessage <hwnd> <msg> <wParam> <lParam>".
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <X11/Xlib.h>

#define RECORDED 256

struct posted {
    intptr_t hwnd;
    int32_t msg, wparam, lparam;
};

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static struct posted g_posted[RECORDED];
static int32_t g_count;               /* messages posted since the start */

static Display *g_display;             /* own connection to the X server of DISPLAY */
static int g_bad_window;

static int ignore_error(Display *display, XErrorEvent *error) { (void)display; (void)error; g_bad_window = 1; return 0; }

/* Posts the message to the X window hwnd as Mono's "_SWF_PostMessageAtom" client message; 0 where there is no such window. */
static int post_x(intptr_t hwnd, int32_t msg, int32_t wparam, int32_t lparam)
{
    XEvent ev = { 0 };
    int (*old)(Display *, XErrorEvent *);
    if (g_display == NULL && (g_display = XOpenDisplay(NULL)) == NULL)
        return 0;
    ev.xclient.type = ClientMessage;
    ev.xclient.window = (Window)hwnd;
    ev.xclient.message_type = XInternAtom(g_display, "_SWF_PostMessageAtom", False);
    ev.xclient.format = 32;
    ev.xclient.data.l[0] = (long)hwnd;
    ev.xclient.data.l[1] = msg;
    ev.xclient.data.l[2] = wparam;
    ev.xclient.data.l[3] = lparam;
    /* A handle of no window (a test's made-up host) fails as on Windows, not through the process's error handler. */
    g_bad_window = 0;
    old = XSetErrorHandler(ignore_error);
    XSendEvent(g_display, (Window)hwnd, False, NoEventMask, &ev);
    XSync(g_display, False);
    XSetErrorHandler(old);
    return !g_bad_window;
}

int32_t PostMessage(intptr_t hwnd, int32_t msg, int32_t wparam, int32_t lparam)
{
    int32_t ok;
    pthread_mutex_lock(&g_lock);
    g_posted[g_count % RECORDED] = (struct posted){ hwnd, msg, wparam, lparam };
    g_count++;
    ok = hwnd != 0 && post_x(hwnd, msg, wparam, lparam);
    pthread_mutex_unlock(&g_lock);
    fprintf(stderr, "PostMessage %ld 0x%04X %d %d\n", (long)hwnd, (unsigned)msg, wparam, lparam);
    return ok;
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
