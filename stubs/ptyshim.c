/* LD_PRELOAD shim so Mono's System.IO.Ports.SerialPort can open a pty (used with the serial display
 * stand-in, stubs/serial_display.py). SerialPort.Open sets the modem lines with TIOCM* ioctls, which
 * a pty refuses with ENOTTY/EINVAL ("Inappropriate ioctl for device"). This wraps ioctl: when one of
 * those requests fails that way it reports success instead (TIOCMGET gives DTR, RTS, CTS, DSR and
 * CD set). Every other call goes to the real ioctl unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so stubs/ptyshim.c -ldl
 * Use:   LD_PRELOAD=/path/ptyshim.so mono Program.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

typedef int (*ioctl_fn)(int, unsigned long, void *);

static int is_modem_request(unsigned long request)
{
    switch (request) {
    case TIOCMGET:
    case TIOCMSET:
    case TIOCMBIS:
    case TIOCMBIC:
    case TIOCSBRK:
    case TIOCCBRK:
        return 1;
    default:
        return 0;
    }
}

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl;
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");
    if (!real_ioctl) {
        errno = ENOSYS;
        return -1;
    }

    result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) && is_modem_request(request)) {
        if (request == TIOCMGET) {
            if (!arg)
                return -1;
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        }
        return 0;
    }
    return result;
}
