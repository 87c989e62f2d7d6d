/* Stand-in for the Windows user32 library under Mono: the calls the managed parts make to go on,
   answered as a desktop with no window would. Built by .ci/run:
   gcc -shared -fPIC -o stubs/user32/libuser32.so stubs/user32/user32.c
   and mapped from "user32.dll" by each calling assembly's <name>.dll.config (user32.dll.config). */
#include <stddef.h>

/* No window of this thread is active. */
void *GetActiveWindow(void)
{
    return NULL;
}

/* The desktop window: a fixed, non-zero handle (callers need a non-zero owner). */
void *GetDesktopWindow(void)
{
    return (void *)0x10010;
}

/* The owner handle is no window here: FALSE, the RECT untouched. */
int GetWindowRect(void *hWnd, int *rect)
{
    return 0;
}
