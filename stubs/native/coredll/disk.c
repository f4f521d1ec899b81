/* Stand-in for coredll.dll's GetDiskFreeSpaceExW (Windows CE): the real numbers of the file system
 * holding the directory, from statvfs. The path arrives as a marshalled char string; '\' counts as '/'. */
#include <stdlib.h>
#include <string.h>
#include <sys/statvfs.h>

int GetDiskFreeSpaceExW(const char *strDirectoryName, unsigned long long *pqwFreeBytesAvailable,
    unsigned long long *pqwTotalNumberOfBytes, unsigned long long *pqwTotalNumberOfFreeBytes)
{
    struct statvfs st;
    char *path = strdup(strDirectoryName ? strDirectoryName : "/");
    if (path == NULL) return 0;
    for (char *p = path; *p; p++) if (*p == '\\') *p = '/';
    int rc = statvfs(*path ? path : "/", &st);
    free(path);
    if (rc != 0) return 0;
    if (pqwFreeBytesAvailable) *pqwFreeBytesAvailable = (unsigned long long)st.f_bavail * st.f_frsize;
    if (pqwTotalNumberOfBytes) *pqwTotalNumberOfBytes = (unsigned long long)st.f_blocks * st.f_frsize;
    if (pqwTotalNumberOfFreeBytes) *pqwTotalNumberOfFreeBytes = (unsigned long long)st.f_bfree * st.f_frsize;
    return 1;
}
