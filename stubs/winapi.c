/*
 * Stand-in for the Windows DLLs that MacroIt imports (user32, Kernel32.dll, winmm.dll), for Mono
 * on Linux; src/App.config maps those names to this library. The user32 calls hand on to X11 and
 * its XTest extension on the display in DISPLAY. Beep and PlaySound stand for a device (speaker,
 * sound card): they only write to stderr what they would play.
 */
#include <stdio.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

typedef struct { int x; int y; } POINTAPI;

static Display *display(void)
{
    static Display *d = NULL;
    if (d == NULL)
        d = XOpenDisplay(NULL);
    return d;
}

int SetCursorPos(int x, int y)
{
    Display *d = display();
    if (d == NULL)
        return 0;
    XWarpPointer(d, None, DefaultRootWindow(d), 0, 0, 0, 0, x, y);
    XSync(d, False);
    return 1;
}

int GetCursorPos(POINTAPI *pt)
{
    Display *d = display();
    Window root, child;
    int wx, wy;
    unsigned int mask;
    if (d == NULL)
        return 0;
    return XQueryPointer(d, DefaultRootWindow(d), &root, &child, &pt->x, &pt->y, &wx, &wy, &mask);
}

/* MOUSEEVENTF_LEFTDOWN and UP, RIGHTDOWN and UP, MIDDLEDOWN and UP, in that order. */
void mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo)
{
    static const unsigned int buttons[] = {1, 1, 3, 3, 2, 2};
    Display *d = display();
    int i;
    if (d == NULL)
        return;
    for (i = 0; i < 6; i++)
    {
        if (dwFlags & (0x0002 << i))
            XTestFakeButtonEvent(d, buttons[i], i % 2 == 0, CurrentTime);
    }
    XSync(d, False);
}

static KeySym keysym_of(unsigned char vk)
{
    if (vk >= 'A' && vk <= 'Z')
        return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9')
        return XK_0 + (vk - '0');
    if (vk >= 0x70 && vk <= 0x7B)
        return XK_F1 + (vk - 0x70);
    switch (vk)
    {
        case 0x10: return XK_Shift_L;
        case 0x11: return XK_Control_L;
        case 0x12: return XK_Alt_L;
        case 0x0D: return XK_Return;
        case 0x20: return XK_space;
        case 0x09: return XK_Tab;
        case 0x1B: return XK_Escape;
        case 0x08: return XK_BackSpace;
    }
    return NoSymbol;
}

/* KEYEVENTF_KEYUP (2) releases the key; otherwise it is pressed. */
void keybd_event(unsigned char bVk, unsigned char bScan, int dwFlags, int dwExtraInfo)
{
    Display *d = display();
    KeySym sym = keysym_of(bVk);
    KeyCode code;
    if (d == NULL || sym == NoSymbol)
        return;
    code = XKeysymToKeycode(d, sym);
    if (code == 0)
        return;
    XTestFakeKeyEvent(d, code, (dwFlags & 0x0002) == 0, CurrentTime);
    XSync(d, False);
}

int Beep(int frequency, int duration)
{
    fprintf(stderr, "Beep: %d Hz for %d ms\n", frequency, duration);
    usleep((useconds_t)duration * 1000);
    return 1;
}

int PlaySound(const char *pszSound, void *hmod, unsigned int fdwSound)
{
    fprintf(stderr, "PlaySound: %s\n", pszSound != NULL ? pszSound : "");
    return 1;
}
