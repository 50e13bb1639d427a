/* Stand-in for Windows CE's coredll.dll (libcoredll.so, mapped by the Mono dllmap in VALBERIO.exe.config).
 * Only the exports the program reaches. Device and file names (e.g. "COM1:", "CKM1:", "\Temp\a.wav")
 * name files under the folder $COREDLL_DEVROOT (default: the working folder), backslashes as slashes.
 * Named mutexes are file locks ($COREDLL_DEVROOT/mutex-<name>.lock): a second holder gets error 183.
 * Battery: the host's /sys/class/power_supply, or COREDLL_BATTERY=<percent>|critical.
 * Serial number (KernelIoControl, IOCTL_HAL_GET_DEVICEID): $COREDLL_SERIAL or /etc/machine-id. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>
#include <dirent.h>

#define ERROR_ALREADY_EXISTS 183
#define GENERIC_READ 0x80000000u
#define GENERIC_WRITE 0x40000000u

static void dev_path(const char *name, char *out, size_t n)
{
    const char *root = getenv("COREDLL_DEVROOT");
    size_t len;
    char *p;
    if (root == NULL || *root == 0)
        root = ".";
    while (*name == '\\' || *name == '/')
        name++;
    snprintf(out, n, "%s/%s", root, name);
    len = strlen(root) + 1;
    for (p = out + len; *p; p++)
        if (*p == '\\')
            *p = '/';
}

intptr_t CreateMutex(void *attributes, int initialOwner, const char *name)
{
    char path[4096], file[1024];
    int fd;
    snprintf(file, sizeof file, "mutex-%s.lock", name ? name : "");
    for (char *p = file; *p; p++)
        if (*p == '/' || *p == '\\')
            *p = '_';
    dev_path(file, path, sizeof path);
    fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    if (fd < 0)
        return 0;
    if (flock(fd, LOCK_EX | LOCK_NB) != 0) {
        /* Held by another handle: a valid handle to the existing mutex, as on CE. */
        errno = ERROR_ALREADY_EXISTS;
        return fd;
    }
    errno = 0;
    return fd;
}

int ReleaseMutex(intptr_t h)
{
    return flock((int)h, LOCK_UN) == 0;
}

int CloseHandle(intptr_t h)
{
    if (h <= 2)
        return 0;
    return close((int)h) == 0;
}

int CreateFile(const char *name, unsigned access, int share, int sa, int disposition, int flags, int tmpl)
{
    char path[4096];
    int mode = 0, fd;
    if (name == NULL)
        return -1;
    if ((access & GENERIC_READ) && (access & GENERIC_WRITE))
        mode = O_RDWR | O_APPEND;
    else if (access & GENERIC_WRITE)
        mode = O_WRONLY | O_APPEND | O_NONBLOCK;
    else
        mode = O_RDONLY;
    switch (disposition) {
    case 1: mode |= O_CREAT | O_EXCL; break;   /* CREATE_NEW */
    case 2: mode |= O_CREAT | O_TRUNC; break;  /* CREATE_ALWAYS */
    case 4: mode |= O_CREAT; break;            /* OPEN_ALWAYS */
    case 5: mode |= O_TRUNC; break;            /* TRUNCATE_EXISTING */
    default: break;                            /* OPEN_EXISTING */
    }
    dev_path(name, path, sizeof path);
    fd = open(path, mode | O_CLOEXEC, 0666);
    return fd < 0 ? -1 : fd;
}

int ReadFile(int h, unsigned char *buf, int n, int *got, int overlapped)
{
    ssize_t r;
    if (got)
        *got = 0;
    if (h <= 2)
        return 0;
    r = read(h, buf, n);
    if (r < 0)
        return 0;
    if (got)
        *got = (int)r;
    return 1;
}

int WriteFile(int h, const unsigned char *buf, int n, int *put, int overlapped)
{
    ssize_t r;
    if (put)
        *put = 0;
    if (h <= 2)
        return 0;
    r = write(h, buf, n);
    if (r < 0)
        return 0;
    if (put)
        *put = (int)r;
    return 1;
}

/* The driver named by the registry key is "loaded": the handle only has to be closable. */
void *ActivateDeviceEx(const char *key, void *regEnts, unsigned count, void *context)
{
    int fd = open("/dev/null", O_RDONLY | O_CLOEXEC);
    return fd < 0 ? NULL : (void *)(intptr_t)fd;
}

/* Plays nothing: tells on stderr what would sound (flags & 4 = SND_MEMORY: a wave in memory). */
int PlaySound(const void *sound, int module, int flags)
{
    if (flags & 4)
        fprintf(stderr, "coredll: PlaySound(wave in memory)\n");
    else
        fprintf(stderr, "coredll: PlaySound(%s)\n", sound ? (const char *)sound : "");
    return 1;
}

int waveOutSetVolume(void *device, int volume)
{
    return 0;
}

void AudioUpdateFromRegistry(void)
{
}

typedef struct {
    uint8_t ACLineStatus, BatteryFlag, BatteryLifePercent, Reserved1;
    uint32_t BatteryLifeTime, BatteryFullLifeTime;
    uint8_t BackupBatteryFlag, BackupBatteryLifePercent, Reserved2, Reserved3;
    uint32_t BackupBatteryLifeTime, BackupBatteryFullLifeTime;
} PowerStatusEx;

static int read_sys(const char *dir, const char *entry, char *out, size_t n)
{
    char path[1024];
    FILE *f;
    snprintf(path, sizeof path, "/sys/class/power_supply/%s/%s", dir, entry);
    f = fopen(path, "r");
    if (f == NULL)
        return 0;
    if (fgets(out, (int)n, f) == NULL)
        out[0] = 0;
    fclose(f);
    out[strcspn(out, "\n")] = 0;
    return 1;
}

unsigned GetSystemPowerStatusEx(PowerStatusEx *s, int update)
{
    const char *env = getenv("COREDLL_BATTERY");
    int percent = -1, ac = -1;
    if (s == NULL)
        return 0;
    memset(s, 0, sizeof *s);
    if (env != NULL && *env) {
        ac = 0;
        percent = strcmp(env, "critical") == 0 ? 3 : atoi(env);
    } else {
        DIR *d = opendir("/sys/class/power_supply");
        struct dirent *e;
        char v[64];
        while (d != NULL && (e = readdir(d)) != NULL) {
            if (e->d_name[0] == '.' || !read_sys(e->d_name, "type", v, sizeof v))
                continue;
            if (strcmp(v, "Mains") == 0 && read_sys(e->d_name, "online", v, sizeof v))
                ac = (ac == 1) ? 1 : atoi(v);
            else if (strcmp(v, "Battery") == 0 && read_sys(e->d_name, "capacity", v, sizeof v))
                percent = atoi(v);
        }
        if (d != NULL)
            closedir(d);
        if (ac < 0)
            ac = 1; /* no battery reported: the host runs on mains */
    }
    s->ACLineStatus = (uint8_t)ac;
    if (percent < 0) {
        s->BatteryFlag = 128; /* no system battery */
        s->BatteryLifePercent = 255;
    } else {
        s->BatteryLifePercent = (uint8_t)(percent > 100 ? 100 : percent);
        s->BatteryFlag = percent <= 5 ? 4 : (percent < 33 ? 2 : 1);
        if (ac == 1)
            s->BatteryFlag |= 8; /* charging */
    }
    s->BatteryLifeTime = s->BatteryFullLifeTime = 0xFFFFFFFF;
    s->BackupBatteryFlag = 128;
    s->BackupBatteryLifePercent = 255;
    s->BackupBatteryLifeTime = s->BackupBatteryFullLifeTime = 0xFFFFFFFF;
    return 1;
}

/* IOCTL_HAL_GET_DEVICEID: a DEVICE_ID block whose platform id holds the serial, one character per
 * four-byte slot (the long form reads every fourth byte, the short form skips the zero bytes). */
int KernelIoControl(int code, void *in, int inSize, unsigned char *out, int outSize, int *returned)
{
    char serial[64] = "";
    const char *env = getenv("COREDLL_SERIAL");
    int len, need, i;
    if (code != 0x01010054 || out == NULL) {
        errno = 50; /* ERROR_NOT_SUPPORTED */
        return 0;
    }
    if (env != NULL && *env) {
        snprintf(serial, sizeof serial, "%s", env);
    } else {
        FILE *f = fopen("/etc/machine-id", "r");
        if (f != NULL) {
            if (fgets(serial, sizeof serial, f) == NULL)
                serial[0] = 0;
            fclose(f);
        }
    }
    serial[strcspn(serial, "\n")] = 0;
    len = (int)strlen(serial);
    if (len > 12)
        len = 12;
    need = 20 + 4 * len;
    if (outSize < need) {
        errno = 122; /* ERROR_INSUFFICIENT_BUFFER */
        return 0;
    }
    memset(out, 0, need);
    ((uint32_t *)out)[0] = need;             /* dwSize */
    ((uint32_t *)out)[1] = 20;               /* dwPresetIDOffset */
    ((uint32_t *)out)[2] = 0;                /* dwPresetIDBytes */
    ((uint32_t *)out)[3] = 20;               /* dwPlatformIDOffset */
    ((uint32_t *)out)[4] = 4 * len;          /* dwPlatformIDBytes */
    for (i = 0; i < len; i++)
        out[20 + 4 * i] = (unsigned char)serial[i];
    if (returned)
        *returned = need;
    errno = 0;
    return 1;
}
