/* Stand-in for user32.dll (Windows): the four calls aPLite and the add-in make (FindWindow,
   SetForegroundWindow, IsIconic, ShowWindow), done on the X11 windows of Mono's Windows Forms.
   A handle is the X window id; every call returns 0 when there is no display or no such window. */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <string.h>

static Display *display;

static int Ignore(Display *d, XErrorEvent *e) { return 0; }

/* Opens the display once, and ignores X errors (a window closed meanwhile) until Done. */
static XErrorHandler Begin(void)
{
    if (!display) display = XOpenDisplay(NULL);
    return display ? XSetErrorHandler(Ignore) : NULL;
}

static int Done(XErrorHandler previous, int result)
{
    XSync(display, False);
    XSetErrorHandler(previous);
    return result;
}

/* -1 when the window has no title (neither _NET_WM_NAME nor WM_NAME), else whether it is name. */
static int Title(Window w, const char *name)
{
    Atom type; int format, same; unsigned long count, after; unsigned char *title = NULL;
    if (XGetWindowProperty(display, w, XInternAtom(display, "_NET_WM_NAME", False), 0, 1024, False,
            AnyPropertyType, &type, &format, &count, &after, &title) != Success || !title)
        XFetchName(display, w, (char **)&title);
    if (!title) return -1;
    same = !strcmp((char *)title, name);
    XFree(title);
    return same;
}

/* The topmost titled window called name: below untitled windows (a window manager's frames) the
   first titled window is a top-level window, and the controls inside it are not searched. Popups
   (override-redirect: tool tips, menus), which carry no caption on Windows, are left out. */
static Window Search(Window w, const char *name)
{
    Window root, parent, *children, found = 0; unsigned int n, i;
    XWindowAttributes attributes;
    int title;
    if (XGetWindowAttributes(display, w, &attributes) && attributes.override_redirect) return 0;
    title = Title(w, name);
    if (title >= 0) return title ? w : 0;
    if (!XQueryTree(display, w, &root, &parent, &children, &n)) return 0;
    for (i = n; i-- > 0 && !found;) found = Search(children[i], name);
    if (children) XFree(children);
    return found;
}

/* The window titled windowName; the class name is never read (0 matches any class). */
int FindWindow(void *className, const char *windowName)
{
    XErrorHandler previous = Begin();
    if (!display) return 0;
    return Done(previous, windowName ? (int)Search(DefaultRootWindow(display), windowName) : 0);
}

/* Raises the window and gives it the keyboard focus. */
int SetForegroundWindow(int window)
{
    XWindowAttributes a;
    XErrorHandler previous = Begin();
    if (!display) return 0;
    if (!XGetWindowAttributes(display, window, &a)) return Done(previous, 0);
    XRaiseWindow(display, window);
    if (a.map_state == IsViewable) XSetInputFocus(display, window, RevertToParent, CurrentTime);
    return Done(previous, 1);
}

/* Minimized, as Mono reads it for Form.WindowState: _NET_WM_STATE holds _NET_WM_STATE_HIDDEN. */
int IsIconic(int window)
{
    Atom type, *states = NULL; int format, hidden = 0; unsigned long count, after, i;
    XErrorHandler previous = Begin();
    if (!display) return 0;
    if (XGetWindowProperty(display, window, XInternAtom(display, "_NET_WM_STATE", False), 0, 64, False,
            XA_ATOM, &type, &format, &count, &after, (unsigned char **)&states) == Success && states) {
        for (i = 0; i < count; i++)
            hidden |= states[i] == XInternAtom(display, "_NET_WM_STATE_HIDDEN", False);
        XFree(states);
    }
    return Done(previous, hidden);
}

/* Commands 5 (show) and 9 (restore), the ones the callers pass, both map and raise the window
   (mapping an iconic window restores it, ICCCM 4.1.4). Returns whether it was visible before. */
int ShowWindow(int window, int command)
{
    XWindowAttributes a;
    XErrorHandler previous = Begin();
    if (!display) return 0;
    if (!XGetWindowAttributes(display, window, &a)) return Done(previous, 0);
    XMapRaised(display, window);
    return Done(previous, a.map_state == IsViewable);
}
