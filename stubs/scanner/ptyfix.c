/* Part of the scanner stand-in (LD_PRELOAD=libptyfix.so): Mono 6.8's SerialPort.Open reads and sets the
 * modem lines of the port and accepts only EINVAL where a pseudo-terminal says ENOTTY. Here a pty
 * answers those requests as a port with no lines up, so the feeder's pty can stand for "COM1:". */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int r;
    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (real == 0)
        real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg != 0)
            *(int *)arg = 0;
        r = 0;
    }
    return r;
}
