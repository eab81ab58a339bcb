/*
 * Stand-in for Windows' user32.dll and kernel32.dll, which these Linux machines lack. It exports
 * just the functions that src/WinAPI.cs imports and the plug-in calls, with the same signatures,
 * and hands each call to the managed part (Win32StandIn.cs) that the host registers at start with
 * win32stub_register; that part does the real work over Mono's own Windows Forms windows.
 * QuasaLor.dll.config maps user32.dll and kernel32.dll to this library.
 * win32stub_low_trampoline gives the host a notify address that fits in a positive int.
 */
#include <stdint.h>
#include <string.h>
#include <unistd.h>
#include <sys/mman.h>

typedef intptr_t (*message_fn)(intptr_t hwnd, int msg, int wparam, int lparam);
typedef int (*handle_fn)(intptr_t hwnd);
typedef int (*top_windows_fn)(intptr_t *buffer, int max);
typedef int (*get_window_fn)(intptr_t hwnd, unsigned int cmd);
typedef int (*text_fn)(intptr_t hwnd, int kind, char *buffer, int max);
typedef intptr_t (*foreground_fn)(void);
typedef int (*enum_proc)(intptr_t hwnd, int lparam);

static message_fn post_message, send_message;
static handle_fn is_window, is_own_window;
static top_windows_fn top_windows;
static get_window_fn get_window;
static text_fn window_text;
static foreground_fn foreground_window;

void win32stub_register(message_fn post, message_fn send, handle_fn alive, handle_fn own,
                        top_windows_fn tops, get_window_fn window, text_fn text, foreground_fn foreground)
{
    post_message = post;
    send_message = send;
    is_window = alive;
    is_own_window = own;
    top_windows = tops;
    get_window = window;
    window_text = text;
    foreground_window = foreground;
}

intptr_t PostMessage(intptr_t hwnd, int msg, int wparam, int lparam) { return post_message(hwnd, msg, wparam, lparam); }
intptr_t SendMessage(intptr_t hwnd, int msg, int wparam, int lparam) { return send_message(hwnd, msg, wparam, lparam); }
int IsWindow(intptr_t hwnd) { return is_window(hwnd); }
int GetWindow(intptr_t hwnd, unsigned int cmd) { return get_window(hwnd, cmd); }
int GetClassName(intptr_t hwnd, char *buffer, int max) { return window_text(hwnd, 0, buffer, max); }
int GetWindowTextLength(intptr_t hwnd) { return window_text(hwnd, 1, NULL, 0); }
int GetWindowText(intptr_t hwnd, char *buffer, int max) { return window_text(hwnd, 1, buffer, max); }
intptr_t GetForegroundWindow(void) { return foreground_window(); }
int GetCurrentProcessId(void) { return (int)getpid(); }

int GetWindowThreadProcessId(intptr_t hwnd, unsigned int *process_id)
{
    int own = hwnd != 0 && is_own_window(hwnd);
    *process_id = own ? (unsigned int)getpid() : 0;
    return own ? (int)getpid() : 0;
}

/* Only the top-level form (hWndParent 0) is asked for. The handles are taken first, so the
   callback runs with no lock held and may stop the walk by returning 0. */
int EnumChildWindows(intptr_t parent, enum_proc callback, int lparam)
{
    intptr_t handles[256];
    int count = top_windows(handles, 256);
    (void)parent;
    for (int i = 0; i < count; i++)
        if (!callback(handles[i], lparam))
            return 0;
    return 1;
}

/* A page below 2 GiB holding a jump to target, so that its address fits in a positive int. */
void *win32stub_low_trampoline(void *target)
{
    unsigned char code[16];
#if defined(__x86_64__)
    code[0] = 0x48; code[1] = 0xB8;              /* movabs rax, target */
    memcpy(code + 2, &target, 8);
    code[10] = 0xFF; code[11] = 0xE0;            /* jmp rax */
#elif defined(__aarch64__)
    uint32_t ldr_br[2] = { 0x58000050, 0xD61F0200 }; /* ldr x16, #8; br x16 */
    memcpy(code, ldr_br, 8);
    memcpy(code + 8, &target, 8);
#else
#error "no trampoline for this processor"
#endif
    long page = sysconf(_SC_PAGESIZE);
    for (uintptr_t hint = 0x10000000; hint < 0x7F000000; hint += 0x1000000) {
        void *p = mmap((void *)hint, page, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
        if (p == MAP_FAILED)
            continue;
        if ((uintptr_t)p + page <= 0x7FFFFFFF) {
            memcpy(p, code, sizeof code);
            mprotect(p, page, PROT_READ | PROT_EXEC);
            __builtin___clear_cache((char *)p, (char *)p + sizeof code);
            return p;
        }
        munmap(p, page);
    }
    return NULL;
}
