/*
 * Stand-in for the user32.dll functions (Windows) that Evberen.Controls and
 * Evberen.Netmanage.Core call, for Mono on Linux, where windows have no system menu and Mono's
 * ListView keeps no native column order. Only the functions that 007 Forms/CloseButton.cs,
 * 007 Elements/ListView/ListView.cs, 005 CoreEntry.cs and 006 Win32Api/APIsClipboard.cs declare.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <string.h>

#define LVM_GETCOLUMNORDERARRAY (0x1000 + 59)

/* No system menu: the handle 0 stands for none. */
int GetSystemMenu(void *hWnd, int revert)
{
	return 0;
}

/* -1: the menu item does not exist (there is no system menu). */
int EnableMenuItem(int menu, int idEnableItem, int enable)
{
	return -1;
}

/*
 * LVM_GETCOLUMNORDERARRAY: the columns in the order they were added (0, 1, 2...), written into
 * the int array lParam of wParam entries; returns nonzero on success. Other messages: 0.
 */
intptr_t SendMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
	if (msg == LVM_GETCOLUMNORDERARRAY && lParam != 0)
	{
		int *order = (int *)lParam;
		for (int i = 0; i < (int)wParam; i++)
			order[i] = i;
		return 1;
	}
	return 0;
}

/*
 * FindWindow: the top-level X11 window (of the display in DISPLAY) whose title is lpWindowName,
 * looked up among the root's children and their children (window manager frames); the class
 * name is not compared. 0 when there is none, or no X display. libX11 is loaded at run time.
 */
typedef void *(*XOpenDisplayFn)(const char *);
typedef int (*XCloseDisplayFn)(void *);
typedef unsigned long (*XDefaultRootWindowFn)(void *);
typedef int (*XQueryTreeFn)(void *, unsigned long, unsigned long *, unsigned long *, unsigned long **, unsigned int *);
typedef int (*XFetchNameFn)(void *, unsigned long, char **);
typedef int (*XFreeFn)(void *);

static XQueryTreeFn queryTree;
static XFetchNameFn fetchName;
static XFreeFn xFree;

static unsigned long find_titled(void *display, unsigned long window, const char *title, int depth)
{
	unsigned long root, parent, found = 0;
	unsigned long *children = NULL;
	unsigned int count = 0;
	if (!queryTree(display, window, &root, &parent, &children, &count))
		return 0;
	for (unsigned int i = 0; i < count && !found; i++)
	{
		char *name = NULL;
		if (fetchName(display, children[i], &name) && name)
		{
			if (strcmp(name, title) == 0)
				found = children[i];
			xFree(name);
		}
		if (!found && depth > 0)
			found = find_titled(display, children[i], title, depth - 1);
	}
	if (children)
		xFree(children);
	return found;
}

void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
	void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
	if (!x11 || !lpWindowName)
		return 0;
	XOpenDisplayFn openDisplay = (XOpenDisplayFn)dlsym(x11, "XOpenDisplay");
	XCloseDisplayFn closeDisplay = (XCloseDisplayFn)dlsym(x11, "XCloseDisplay");
	XDefaultRootWindowFn rootWindow = (XDefaultRootWindowFn)dlsym(x11, "XDefaultRootWindow");
	queryTree = (XQueryTreeFn)dlsym(x11, "XQueryTree");
	fetchName = (XFetchNameFn)dlsym(x11, "XFetchName");
	xFree = (XFreeFn)dlsym(x11, "XFree");
	unsigned long found = 0;
	void *display = openDisplay && closeDisplay && rootWindow && queryTree && fetchName && xFree ? openDisplay(NULL) : NULL;
	if (display)
	{
		found = find_titled(display, rootWindow(display), lpWindowName, 1);
		closeDisplay(display);
	}
	return (void *)(uintptr_t)found;
}

/*
 * The clipboard of APIsClipboard. It is the CLIPBOARD selection of the X display (DISPLAY), the
 * one Mono's Clipboard uses; emptying it leaves the selection without an owner. The clipboard is
 * opened by one window at a time within this process.
 */
typedef unsigned long (*XInternAtomFn)(void *, const char *, int);
typedef int (*XSetSelectionOwnerFn)(void *, unsigned long, unsigned long, unsigned long);

static int clipboardOpen;
static void *clipboardWindow;

int OpenClipboard(void *hWnd)
{
	if (clipboardOpen && clipboardWindow != hWnd)
		return 0;
	clipboardOpen = 1;
	clipboardWindow = hWnd;
	return 1;
}

int EmptyClipboard(void)
{
	void *x11 = dlopen("libX11.so.6", RTLD_LAZY);
	if (!clipboardOpen || !x11)
		return 0;
	XOpenDisplayFn openDisplay = (XOpenDisplayFn)dlsym(x11, "XOpenDisplay");
	XCloseDisplayFn closeDisplay = (XCloseDisplayFn)dlsym(x11, "XCloseDisplay");
	XInternAtomFn internAtom = (XInternAtomFn)dlsym(x11, "XInternAtom");
	XSetSelectionOwnerFn setSelectionOwner = (XSetSelectionOwnerFn)dlsym(x11, "XSetSelectionOwner");
	void *display = openDisplay && closeDisplay && internAtom && setSelectionOwner ? openDisplay(NULL) : NULL;
	if (!display)
		return 0;
	/* owner None at CurrentTime; closing the display sends the request */
	setSelectionOwner(display, internAtom(display, "CLIPBOARD", 0), 0, 0);
	closeDisplay(display);
	return 1;
}

int CloseClipboard(void)
{
	if (!clipboardOpen)
		return 0;
	clipboardOpen = 0;
	clipboardWindow = 0;
	return 1;
}
