/* Win32 stand-in for systems without Windows: the user32, Comctl32 and kernel32 functions that the
   parts call. The clipboard and the hooks live in this process; no window system runs. */
#define _GNU_SOURCE
#include <unistd.h>
#include <sys/syscall.h>

static int clipboard_open;
static void *clipboard_owner;

int OpenClipboard(void *hwnd)
{
    if (clipboard_open && clipboard_owner != hwnd) return 0;
    clipboard_owner = hwnd;
    clipboard_open = 1;
    return 1;
}

int EmptyClipboard(void) { return clipboard_open; }

int CloseClipboard(void)
{
    if (!clipboard_open) return 0;
    clipboard_open = 0;
    return 1;
}

typedef struct { unsigned cbSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformID; } DLLVERSIONINFO;
typedef struct { DLLVERSIONINFO info1; unsigned dwFlags; unsigned long long ullVersion; } DLLVERSIONINFO2;

/* Version 6.10.0 on the NT platform (2). */
int DllGetVersion(DLLVERSIONINFO2 *pdvi)
{
    DLLVERSIONINFO2 v = { { pdvi->info1.cbSize, 6, 10, 0, 2 }, 0, 6ULL << 48 | 10ULL << 32 };
    if (v.info1.cbSize == sizeof(DLLVERSIONINFO)) pdvi->info1 = v.info1;
    else if (v.info1.cbSize == sizeof(DLLVERSIONINFO2)) *pdvi = v;
    else return 0x80070057; /* E_INVALIDARG */
    return 0;
}

static char hooks[16]; /* a hook handle is the address of a slot, live while the slot holds 1 */

void *SetWindowsHookExW(int idHook, void *lpfn, void *hmod, unsigned threadId)
{
    for (int i = 0; i < 16; i++)
        if (!hooks[i]) {
            hooks[i] = 1;
            return &hooks[i];
        }
    return 0;
}

int UnhookWindowsHookEx(char *hhk)
{
    if (hhk < hooks || hhk >= hooks + 16 || !*hhk) return 0;
    *hhk = 0;
    return 1;
}

long CallNextHookEx(void *hhk, int nCode, long wParam, long lParam) { return 0; }

unsigned GetCurrentThreadId(void) { return syscall(SYS_gettid); }
