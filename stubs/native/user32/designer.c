/* Stand-in for the user32.dll calls of the designer plug-in (023). Mono's Windows Forms draws its
   own controls, so these native window calls have nothing to act on. */
#include <stdint.h>
#include <stddef.h>

void *GetFocus(void) { return NULL; }
intptr_t SendMessage(void *hwnd, int msg, intptr_t wparam, intptr_t lparam) { (void)hwnd; (void)msg; (void)wparam; (void)lparam; return 0; }
int TrackPopupMenu(void *menu, int flags, int x, int y, int reserved, void *hwnd, void *rect) { (void)menu; (void)flags; (void)x; (void)y; (void)reserved; (void)hwnd; (void)rect; return 0; }
void ShowWindow(void *hwnd, int cmd) { (void)hwnd; (void)cmd; }
