/*
 * Stand-in for Windows' user32.dll under Mono on Linux: libuser32.so beside the program is loaded
 * by Mono for [DllImport("user32.dll")] before anything else, so it holds every user32 function
 * the control panel imports. Posted messages travel the way Mono's X11 WinForms posts its own:
 * an X ClientMessage with the atom "_SWF_PostMessageAtom" and the data (hwnd, msg, wParam, lParam),
 * which that process's message loop hands to the window's WndProc. libX11 is opened at run time.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <wchar.h>

typedef unsigned long XID;
typedef struct {
	int type;
	unsigned long serial;
	int send_event;
	void *display;
	XID window;
	XID message_type;
	int format;
	long data[5];
} XClientMessage;
typedef union { int type; XClientMessage client; long pad[24]; } XEventAny;

static struct {
	void *(*OpenDisplay)(const char *);
	int (*CloseDisplay)(void *);
	XID (*InternAtom)(void *, const char *, int);
	int (*QueryTree)(void *, XID, XID *, XID *, XID **, unsigned int *);
	int (*GetWindowProperty)(void *, XID, XID, long, long, int, XID, XID *, int *,
		unsigned long *, unsigned long *, unsigned char **);
	int (*SendEvent)(void *, XID, int, long, XEventAny *);
	int (*Free)(void *);
	int (*Sync)(void *, int);
	XID (*DefaultRootWindow)(void *);
	void *(*SetErrorHandler)(int (*)(void *, void *));
} x;

static int load_x11(void)
{
	static void *lib;
	if (lib)
		return 1;
	void *h = dlopen("libX11.so.6", RTLD_NOW);
	if (!h)
		return 0;
	void **f = (void **)&x;
	static const char *names[] = { "XOpenDisplay", "XCloseDisplay", "XInternAtom", "XQueryTree",
		"XGetWindowProperty", "XSendEvent", "XFree", "XSync", "XDefaultRootWindow", "XSetErrorHandler" };
	for (unsigned i = 0; i < sizeof names / sizeof *names; i++)
		if (!(f[i] = dlsym(h, names[i])))
			return 0;
	lib = h;
	return 1;
}

/* A window may go away while it is being looked at: such X errors are not fatal here. */
static int ignore_error(void *display, void *error)
{
	return 0;
}

#define HWND_BROADCAST ((intptr_t)0xFFFF)
#define CLIENT_MESSAGE 33

/* Posts to one X window. The receiving Mono process hands the message to the control whose
   handle is target: a top-level Form's handle is the client window, the only child of the
   window the window manager sees. */
static void post(void *d, XID atom, XID window, XID target, intptr_t msg, intptr_t w, intptr_t l)
{
	XEventAny ev = { 0 };
	ev.client.type = CLIENT_MESSAGE;
	ev.client.window = window;
	ev.client.message_type = atom;
	ev.client.format = 32;
	ev.client.data[0] = (long)target;
	ev.client.data[1] = (long)msg;
	ev.client.data[2] = (long)w;
	ev.client.data[3] = (long)l;
	x.SendEvent(d, window, 0, 0, &ev);
}

static int has_property(void *d, XID w, XID prop)
{
	XID type = 0;
	int format;
	unsigned long n, after;
	unsigned char *data = 0;
	x.GetWindowProperty(d, w, prop, 0, 0, 0, 0, &type, &format, &n, &after, &data);
	if (data)
		x.Free(data);
	return type != 0;
}

static XID first_child(void *d, XID w)
{
	XID root, parent, *kids = 0, first = 0;
	unsigned int n = 0;
	if (x.QueryTree(d, w, &root, &parent, &kids, &n) && n > 0)
		first = kids[0];
	if (kids)
		x.Free(kids);
	return first;
}

/* HWND_BROADCAST reaches every top-level window on $DISPLAY: the root's children, or the window
   a window manager's frame holds (the one with WM_STATE). */
int PostMessage(intptr_t hwnd, unsigned int msg, intptr_t wParam, intptr_t lParam)
{
	if (!load_x11())
		return 0;
	void *d = x.OpenDisplay(0);
	if (!d)
		return 0;
	void *previous = x.SetErrorHandler(ignore_error);
	XID atom = x.InternAtom(d, "_SWF_PostMessageAtom", 0);
	if (hwnd != HWND_BROADCAST) {
		post(d, atom, (XID)hwnd, (XID)hwnd, msg, wParam, lParam);
	} else {
		XID wm_state = x.InternAtom(d, "WM_STATE", 0);
		XID root, parent, *tops = 0;
		unsigned int n = 0;
		x.QueryTree(d, x.DefaultRootWindow(d), &root, &parent, &tops, &n);
		for (unsigned int i = 0; i < n; i++) {
			XID top = tops[i], inner;
			if (!has_property(d, top, wm_state) && (inner = first_child(d, top)) && has_property(d, inner, wm_state))
				top = inner;
			XID client = first_child(d, top);
			post(d, atom, top, client ? client : top, msg, wParam, lParam);
		}
		if (tops)
			x.Free(tops);
	}
	x.Sync(d, 0);
	x.SetErrorHandler((int (*)(void *, void *))previous);
	x.CloseDisplay(d);
	return 1;
}

/* Mono's WinForms keeps its window state in managed code, so a message sent straight to a
   window does nothing here (Mono's own fallback answers 0 as well). */
intptr_t SendMessage(intptr_t hwnd, unsigned int msg, intptr_t wParam, intptr_t lParam)
{
	return 0;
}

/* X11 has no foreground lock: the process that is told to show itself may always do so. */
int AllowSetForegroundWindow(int pid)
{
	return 1;
}

/* Every message reaches the window: there is no message filter (UIPI) on X11. */
int ChangeWindowMessageFilterEx(intptr_t hwnd, unsigned int msg, unsigned int action, void *info)
{
	return 1;
}

#define SM_CXSMICON 49

int GetSystemMetricsForDpi(int index, unsigned int dpi)
{
	if (index == SM_CXSMICON)
		return (int)(16 * dpi / 96);
	return 0;
}

/* The same name (case-insensitive) gives the same id in every process: a hash into the range
   Windows uses for registered messages, 0xC000 to 0xFFFF. */
static unsigned int message_id(uint32_t hash)
{
	return 0xC000 + hash % 0x4000;
}

static uint32_t fnv(uint32_t h, unsigned int c)
{
	if (c >= 'A' && c <= 'Z')
		c += 'a' - 'A';
	return (h ^ c) * 16777619u;
}

unsigned int RegisterWindowMessageA(const char *name)
{
	uint32_t h = 2166136261u;
	if (!name || !*name)
		return 0;
	while (*name)
		h = fnv(h, (unsigned char)*name++);
	return message_id(h);
}

unsigned int RegisterWindowMessage(const char *name)
{
	return RegisterWindowMessageA(name);
}
