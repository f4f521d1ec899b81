/*
 * Stand-in for coredll.dll's ExitThread (Windows CE), imported by 015_UserThreading NativeUserTimer.cs
 * (UserTimer.Detach ends the timer's host thread with it).
 * On a thread running an mmTimer stand-in callback, that thread and the stand-in's dispatcher end once
 * the callback has returned (the managed frames above it are left to unwind normally); any other thread
 * ends at once.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

void ExitThread(uint32_t dwExitCode)
{
  Dl_info stInfo;
  char szPath[4096];
  if (dladdr((void *)ExitThread, &stInfo) && stInfo.dli_fname)
  {
    strncpy(szPath, stInfo.dli_fname, sizeof(szPath) - 1);
    szPath[sizeof(szPath) - 1] = 0;
    char szTimer[4200];
    snprintf(szTimer, sizeof(szTimer), "%s/libmmTimer.so", dirname(szPath));
    void *pTimer = dlopen(szTimer, RTLD_LAZY | RTLD_NOLOAD);
    if (pTimer)
    {
      int (*pfnExit)(void) = (int (*)(void))dlsym(pTimer, "mmTimerExitThread");
      int boDone = pfnExit && pfnExit();
      dlclose(pTimer);
      if (boDone)
        return;
    }
  }
  pthread_exit((void *)(uintptr_t)dwExitCode);
}
