/*
 * Stand-in piece for a real serial device: an LD_PRELOAD library that lets Mono's SerialPort open a
 * pseudo-terminal. The modem-line ioctls and the serial-info ioctls fail on a pty; this lets exactly
 * those succeed there (no modem lines are reported) and passes every other call on unchanged.
 * Build: gcc -shared -fPIC -o ptyserial.so ptyserial.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <linux/serial.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL)) {
        switch (request) {
        case TIOCMGET:
            *(int *)arg = 0;
            return 0;
        case TIOCGSERIAL:
            memset(arg, 0, sizeof(struct serial_struct));
            return 0;
        case TIOCMSET: case TIOCMBIS: case TIOCMBIC: case TIOCSSERIAL:
            return 0;
        }
    }
    return result;
}
