/* Stand-in for the two Windows user32 calls part 023's retention-time alignment tool makes to show a
 * combo box read-only (NativeMethods: EnumChildWindows, SendMessage with EM_SETREADONLY), built as
 * bin/libuser32.so, which Mono loads for DllImport("user32.dll").
 * Under Mono a window handle is a window of Mono's own WinForms, known only to its managed window
 * system: the Host registers the managed side (User32Windows.cs), which names the child windows of a
 * handle and sets a text box read-only; this library enumerates those children for the caller's
 * callback (all descendants, until it returns false) and hands the message on.
 * What it cannot do: windows that are not WinForms controls of this process (other programs, native
 * windows); windows not created yet are not enumerated; SendMessage handles EM_SETREADONLY only (on a
 * text box), any other message returns 0; in a program that registers nothing (other than the Host)
 * EnumChildWindows enumerates nothing and returns 0, and SendMessage returns 0. */
#include <stddef.h>

#define EM_SETREADONLY 0x00CF

typedef int (*enum_proc)(void *hwnd, void *lparam);
typedef void *(*child_fn)(void *parent, int index);
typedef int (*read_only_fn)(void *hwnd, int read_only);

static child_fn child_of;
static read_only_fn set_read_only;

/* Called once by the managed side: the n-th created child window of a window (NULL after the last),
 * and setting a text box's read-only state (0 when the window is no text box). */
void user32_standin_register(child_fn child, read_only_fn read_only)
{
    child_of = child;
    set_read_only = read_only;
}

int EnumChildWindows(void *parent, enum_proc callback, void *lparam)
{
    void *child;
    int index;
    if (child_of == NULL || callback == NULL)
        return 0;
    for (index = 0; (child = child_of(parent, index)) != NULL; index++)
        if (!callback(child, lparam))
            break;
    return 1;
}

void *SendMessageW(void *hwnd, unsigned int msg, void *wparam, void *lparam)
{
    (void)lparam;
    if (msg == EM_SETREADONLY && set_read_only != NULL)
        return (void *)(size_t)set_read_only(hwnd, wparam != NULL);
    return NULL;
}

void *SendMessage(void *hwnd, unsigned int msg, void *wparam, void *lparam) { return SendMessageW(hwnd, msg, wparam, lparam); }
void *SendMessageA(void *hwnd, unsigned int msg, void *wparam, void *lparam) { return SendMessageW(hwnd, msg, wparam, lparam); }
