/* Stand-in for the Windows user32 library under Mono: the calls the managed parts make to go on,
   answered as a desktop with no application window would: the desktop window is the only window,
   and it covers the screen of the X display the process shows on ($DISPLAY, read through libX11
   when it is there). Built by .ci/run:
   gcc -shared -fPIC -o stubs/user32/libuser32.so stubs/user32/user32.c
   and mapped from "user32.dll" by each calling assembly's <name>.dll.config (user32.dll.config). */
#include <stddef.h>
#include <dlfcn.h>

#define DESKTOP ((void *)0x10010)

/* No window of this thread is active. */
void *GetActiveWindow(void)
{
    return NULL;
}

/* The desktop window: a fixed, non-zero handle (callers need a non-zero owner). */
void *GetDesktopWindow(void)
{
    return DESKTOP;
}

/* The desktop's rectangle is the screen's: (0, 0) to the X display's default screen's size.
   FALSE, the RECT untouched, for a handle that is no window or when no display can be opened. */
int GetWindowRect(void *hWnd, int *rect)
{
    void *x11, *display;
    if (hWnd != DESKTOP || !(x11 = dlopen("libX11.so.6", RTLD_LAZY)))
        return 0;
    void *(*open)(const char *) = dlsym(x11, "XOpenDisplay");
    int (*screen)(void *) = dlsym(x11, "XDefaultScreen");
    int (*width)(void *, int) = dlsym(x11, "XDisplayWidth");
    int (*height)(void *, int) = dlsym(x11, "XDisplayHeight");
    int (*close)(void *) = dlsym(x11, "XCloseDisplay");
    if (open && screen && width && height && close && (display = open(NULL)))
    {
        rect[0] = rect[1] = 0;
        rect[2] = width(display, screen(display));
        rect[3] = height(display, screen(display));
        close(display);
        return 1;
    }
    return 0;
}

/* The desktop can always be brought forward; no other window is there. */
int SetForegroundWindow(void *hWnd)
{
    return hWnd == DESKTOP;
}

/* The desktop is never minimized. */
int IsIconic(void *hWnd)
{
    return 0;
}

/* Returns whether the window was visible before: only the desktop is, and it stays as it is. */
int ShowWindow(void *hWnd, int nCmdShow)
{
    return hWnd == DESKTOP;
}
