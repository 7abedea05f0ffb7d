/*
 * Stand-in for the modem lines of a real serial port. The ECU stand-in talks to the plug-in over
 * a pseudo-terminal, which has no DTR/RTS lines: Mono's SerialPort.Open sets them with the
 * TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC ioctls, which a pty refuses with ENOTTY. Loaded with
 * LD_PRELOAD, this answers those four with success where the real call fails with ENOTTY, and
 * passes every other call through untouched.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        errno = 0;
        return 0;
    }
    return result;
}
