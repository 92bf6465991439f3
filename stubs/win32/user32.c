/*
 * Stand-in for the Windows user32.dll functions that the client's dialogs declare (built into
 * libuser32.so, which Mono loads for "user32.dll"). Only what the managed code calls.
 *
 * A window handle of Mono's Windows Forms is the X window of the control, so the window
 * functions ask the X server (libX11, loaded when first needed) for the window's owner (its
 * transient-for window) and its rectangle on the screen. The desktop window is the root window.
 * Without a display the screen is a plain 1024x768 one with no other windows on it. X errors
 * (a window the server does not know yet) make the call fail instead of ending the process.
 * The rectangle functions are plain arithmetic, as on Windows.
 */
#include <dlfcn.h>
#include <pthread.h>
#include <stddef.h>

typedef int BOOL;
typedef unsigned int UINT;
typedef void *HWND;
typedef struct { int left; int top; int right; int bottom; } RECT;

#define GW_OWNER 4
#define PLAIN_SCREEN_HANDLE ((HWND)1)
#define PLAIN_SCREEN_WIDTH 1024
#define PLAIN_SCREEN_HEIGHT 768

/* The few Xlib entry points used, declared as Xlib declares them (XID windows as unsigned long). */
typedef unsigned long XWindow;
typedef void Display;
typedef int (*XErrorHandler)(Display *, void *);
static Display *(*p_XOpenDisplay)(const char *);
static XWindow (*p_XDefaultRootWindow)(Display *);
static int (*p_XGetGeometry)(Display *, XWindow, XWindow *, int *, int *, unsigned int *, unsigned int *, unsigned int *, unsigned int *);
static int (*p_XTranslateCoordinates)(Display *, XWindow, XWindow, int, int, int *, int *, XWindow *);
static int (*p_XGetTransientForHint)(Display *, XWindow, XWindow *);
static XErrorHandler (*p_XSetErrorHandler)(XErrorHandler);
static int (*p_XSync)(Display *, int);

static Display *s_display = NULL;
static int s_tried = 0;
static int s_error = 0;
static pthread_mutex_t s_lock = PTHREAD_MUTEX_INITIALIZER;

static int on_x_error(Display *display, void *event)
{
	(void)display;
	(void)event;
	s_error = 1;
	return 0;
}

/* Opens this library's own connection to the display once; NULL when there is none. */
static Display *display(void)
{
	if (!s_tried)
	{
		void *lib = dlopen("libX11.so.6", RTLD_NOW | RTLD_GLOBAL);
		s_tried = 1;
		if (lib != NULL)
		{
			p_XOpenDisplay = dlsym(lib, "XOpenDisplay");
			p_XDefaultRootWindow = dlsym(lib, "XDefaultRootWindow");
			p_XGetGeometry = dlsym(lib, "XGetGeometry");
			p_XTranslateCoordinates = dlsym(lib, "XTranslateCoordinates");
			p_XGetTransientForHint = dlsym(lib, "XGetTransientForHint");
			p_XSetErrorHandler = dlsym(lib, "XSetErrorHandler");
			p_XSync = dlsym(lib, "XSync");
			if (p_XOpenDisplay && p_XDefaultRootWindow && p_XGetGeometry && p_XTranslateCoordinates
				&& p_XGetTransientForHint && p_XSetErrorHandler && p_XSync)
			{
				s_display = p_XOpenDisplay(NULL);
			}
		}
	}
	return s_display;
}

/* Starts a query with X errors caught; returns the previous handler for end_query, which returns nonzero when the query raised none. */
static XErrorHandler begin_query(Display *d)
{
	p_XSync(d, 0);
	s_error = 0;
	return p_XSetErrorHandler(on_x_error);
}

static int end_query(Display *d, XErrorHandler old)
{
	p_XSync(d, 0);
	p_XSetErrorHandler(old);
	return !s_error;
}

HWND GetDesktopWindow(void)
{
	HWND hWnd;
	pthread_mutex_lock(&s_lock);
	hWnd = display() != NULL ? (HWND)p_XDefaultRootWindow(s_display) : PLAIN_SCREEN_HANDLE;
	pthread_mutex_unlock(&s_lock);
	return hWnd;
}

HWND GetWindow(HWND hWnd, UINT uCmd)
{
	XWindow owner = 0;
	Display *d;
	pthread_mutex_lock(&s_lock);
	d = display();
	if (d != NULL && uCmd == GW_OWNER && hWnd != NULL)
	{
		XErrorHandler old = begin_query(d);
		if (!p_XGetTransientForHint(d, (XWindow)hWnd, &owner))
		{
			owner = 0;
		}
		if (!end_query(d, old))
		{
			owner = 0;
		}
	}
	pthread_mutex_unlock(&s_lock);
	return (HWND)owner;
}

BOOL GetWindowRect(HWND hWnd, RECT *lpRect)
{
	BOOL ok = 0;
	Display *d;
	if (lpRect == NULL)
	{
		return 0;
	}
	pthread_mutex_lock(&s_lock);
	d = display();
	if (d == NULL)
	{
		if (hWnd == PLAIN_SCREEN_HANDLE)
		{
			lpRect->left = 0;
			lpRect->top = 0;
			lpRect->right = PLAIN_SCREEN_WIDTH;
			lpRect->bottom = PLAIN_SCREEN_HEIGHT;
			ok = 1;
		}
	}
	else if (hWnd != NULL)
	{
		XWindow root, child;
		int x, y, rootX = 0, rootY = 0;
		unsigned int width, height, border, depth;
		XErrorHandler old = begin_query(d);
		int got = p_XGetGeometry(d, (XWindow)hWnd, &root, &x, &y, &width, &height, &border, &depth)
			&& p_XTranslateCoordinates(d, (XWindow)hWnd, root, 0, 0, &rootX, &rootY, &child);
		if (end_query(d, old) && got)
		{
			lpRect->left = rootX;
			lpRect->top = rootY;
			lpRect->right = rootX + (int)width;
			lpRect->bottom = rootY + (int)height;
			ok = 1;
		}
	}
	pthread_mutex_unlock(&s_lock);
	return ok;
}

BOOL CopyRect(RECT *lprcDst, const RECT *lprcSrc)
{
	if (lprcDst == NULL || lprcSrc == NULL)
	{
		return 0;
	}
	*lprcDst = *lprcSrc;
	return 1;
}

BOOL OffsetRect(RECT *lprc, int dx, int dy)
{
	if (lprc == NULL)
	{
		return 0;
	}
	lprc->left += dx;
	lprc->right += dx;
	lprc->top += dy;
	lprc->bottom += dy;
	return 1;
}
