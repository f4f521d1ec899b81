/*
 * Stand-in for the device's file system (Windows CE), for folder creation: loaded with LD_PRELOAD into the
 * mono processes of the device program (stubs/device-start.sh, .ci/run).
 * Windows CE takes '\' as the separator in every file call. Under MONO_IOMAP=all Mono maps it for the other
 * calls the program makes (delete, exists, copy), but Directory.CreateDirectory ends in mkdir with the '\'
 * kept, so DirectoryInfo.Create() of "Hard Disk\Backup" (005_Commissioning Commissioner.cs) meets the name
 * literally. Only mkdir is replaced: it creates the folder with each '\' taken as '/'.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>
#include <sys/stat.h>

int mkdir(const char *path, mode_t mode)
{
    static int (*real_mkdir)(const char *, mode_t);
    char name[4096];
    if (!real_mkdir) real_mkdir = (int (*)(const char *, mode_t))dlsym(RTLD_NEXT, "mkdir");
    if (strlen(path) >= sizeof name) return real_mkdir(path, mode);
    strcpy(name, path);
    for (char *c = name; *c; c++) if (*c == '\\') *c = '/';
    return real_mkdir(name, mode);
}
