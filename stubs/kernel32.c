/* Stand-in for Windows' kernel32.dll under Mono: only GetDiskFreeSpaceEx, which FileSystem calls,
 * answered from statvfs. Returns non-zero on success and 0 on failure, as Win32's BOOL does. */
#include <stdint.h>
#include <sys/statvfs.h>

int GetDiskFreeSpaceEx(const char *path, int64_t *freeBytesToCaller, int64_t *totalBytes, int64_t *freeBytes)
{
    struct statvfs fs;
    if (statvfs(path, &fs) != 0)
        return 0;
    *freeBytesToCaller = (int64_t)fs.f_bavail * fs.f_frsize;
    *totalBytes = (int64_t)fs.f_blocks * fs.f_frsize;
    *freeBytes = (int64_t)fs.f_bfree * fs.f_frsize;
    return 1;
}
