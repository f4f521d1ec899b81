/*
 * Stand-in for the Windows CE multimedia timer DLL mmTimer.dll (timeSetEvent, timeKillEvent),
 * imported by 015_UserThreading NativeUserTimer.cs.
 * One dispatcher thread keeps the pending events ordered by due time (CLOCK_MONOTONIC) and calls each
 * callback on expiry; TIME_PERIODIC events re-arm themselves. An event being called back can still be
 * killed until its callback returns, as UserTimer kills and restarts events from other threads.
 * ExitThread (coredll stand-in), called from a callback, asks the dispatcher thread to end after it.
 * Windows ends a process whatever its timer thread does; Mono waits at exit for every thread attached to
 * it, so the dispatcher never runs managed code itself: each callback runs on a thread of its own, which
 * the dispatcher creates and joins, and which Mono forgets as it ends.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

#define TIME_PERIODIC 0x0001
#define TIMERR_NOERROR 0
#define MMSYSERR_INVALPARAM 11

typedef void (*TIMECALLBACK)(uint32_t uTimerID, uint32_t uMsg, uint32_t dwUser, uint32_t dw1, uint32_t dw2);

typedef struct Event
{
  uint32_t dwId;
  uint32_t dwPeriod;
  uint32_t dwUser;
  uint32_t dwFlags;
  TIMECALLBACK pfnCallback;
  struct timespec stDue;
  struct Event *pNext;
} Event;

static pthread_mutex_t s_Mutex = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t s_Cond;
static int s_boInit;
static int s_boThreadRunning;
static Event *s_pEvents;      /* pending events, earliest first */
static Event *s_pRunning;     /* event whose callback is running */
static int s_boRunningKilled;
static pthread_t s_Callback;  /* thread running s_pRunning's callback */
static uint32_t s_dwNextId = 1;
static int s_boExitRequested;

static void AddMs(struct timespec *pst, uint32_t dwMs)
{
  pst->tv_sec += dwMs / 1000;
  pst->tv_nsec += (long)(dwMs % 1000) * 1000000L;
  if (pst->tv_nsec >= 1000000000L)
  {
    pst->tv_sec++;
    pst->tv_nsec -= 1000000000L;
  }
}

static int Before(const struct timespec *a, const struct timespec *b)
{
  return a->tv_sec < b->tv_sec || (a->tv_sec == b->tv_sec && a->tv_nsec < b->tv_nsec);
}

/* Inserts into the due-ordered list; the caller holds s_Mutex. */
static void Insert(Event *pEvent)
{
  Event **pp = &s_pEvents;
  while (*pp && !Before(&pEvent->stDue, &(*pp)->stDue))
    pp = &(*pp)->pNext;
  pEvent->pNext = *pp;
  *pp = pEvent;
}

static void *RunCallback(void *pArg)
{
  Event *pEvent = pArg;
  pEvent->pfnCallback(pEvent->dwId, 0, pEvent->dwUser, 0, 0);
  return NULL;
}

static void *Dispatch(void *pArg)
{
  (void)pArg;
  pthread_mutex_lock(&s_Mutex);
  for (;;)
  {
    struct timespec stNow;
    if (s_pEvents == NULL)
    {
      pthread_cond_wait(&s_Cond, &s_Mutex);
      continue;
    }
    clock_gettime(CLOCK_MONOTONIC, &stNow);
    if (Before(&stNow, &s_pEvents->stDue))
    {
      pthread_cond_timedwait(&s_Cond, &s_Mutex, &s_pEvents->stDue);
      continue;
    }
    Event *pEvent = s_pEvents;
    s_pEvents = pEvent->pNext;
    s_pRunning = pEvent;
    s_boRunningKilled = 0;
    if (pthread_create(&s_Callback, NULL, RunCallback, pEvent) == 0)
    {
      pthread_mutex_unlock(&s_Mutex);
      pthread_join(s_Callback, NULL);
      pthread_mutex_lock(&s_Mutex);
    }
    s_pRunning = NULL;
    if ((pEvent->dwFlags & TIME_PERIODIC) && !s_boRunningKilled)
    {
      AddMs(&pEvent->stDue, pEvent->dwPeriod);
      Insert(pEvent);
    }
    else
      free(pEvent);
    if (s_boExitRequested)
      break;
  }
  s_boExitRequested = 0;
  s_boThreadRunning = 0;
  pthread_mutex_unlock(&s_Mutex);
  return NULL;
}

uint32_t timeSetEvent(uint32_t uDelay, uint32_t uResolution, TIMECALLBACK pfnCallback, uint32_t dwUser, uint32_t fuEvent)
{
  (void)uResolution;
  if (pfnCallback == NULL)
    return 0;
  Event *pEvent = calloc(1, sizeof(Event));
  if (pEvent == NULL)
    return 0;
  pEvent->dwPeriod = uDelay;
  pEvent->dwUser = dwUser;
  pEvent->dwFlags = fuEvent;
  pEvent->pfnCallback = pfnCallback;
  clock_gettime(CLOCK_MONOTONIC, &pEvent->stDue);
  AddMs(&pEvent->stDue, uDelay);

  pthread_mutex_lock(&s_Mutex);
  if (!s_boInit)
  {
    pthread_condattr_t stAttr;
    pthread_condattr_init(&stAttr);
    pthread_condattr_setclock(&stAttr, CLOCK_MONOTONIC);
    pthread_cond_init(&s_Cond, &stAttr);
    s_boInit = 1;
  }
  if (!s_boThreadRunning)
  {
    pthread_t stThread;
    if (pthread_create(&stThread, NULL, Dispatch, NULL) != 0)
    {
      pthread_mutex_unlock(&s_Mutex);
      free(pEvent);
      return 0;
    }
    pthread_detach(stThread);
    s_boThreadRunning = 1;
  }
  pEvent->dwId = s_dwNextId++;
  if (s_dwNextId == 0 || s_dwNextId == 0xFFFFFFFF)
    s_dwNextId = 1;
  Insert(pEvent);
  pthread_cond_signal(&s_Cond);
  uint32_t dwId = pEvent->dwId;
  pthread_mutex_unlock(&s_Mutex);
  return dwId;
}

uint32_t timeKillEvent(uint32_t uTimerID)
{
  uint32_t dwResult = MMSYSERR_INVALPARAM;
  pthread_mutex_lock(&s_Mutex);
  for (Event **pp = &s_pEvents; *pp; pp = &(*pp)->pNext)
  {
    if ((*pp)->dwId == uTimerID)
    {
      Event *pEvent = *pp;
      *pp = pEvent->pNext;
      free(pEvent);
      dwResult = TIMERR_NOERROR;
      break;
    }
  }
  if (dwResult != TIMERR_NOERROR && s_pRunning && s_pRunning->dwId == uTimerID && !s_boRunningKilled)
  {
    s_boRunningKilled = 1;
    dwResult = TIMERR_NOERROR;
  }
  pthread_cond_signal(&s_Cond);
  pthread_mutex_unlock(&s_Mutex);
  return dwResult;
}

/* Called by the coredll stand-in's ExitThread: returns 1 when the calling thread runs a callback; the
   dispatcher then ends once that callback returns; events set later start a new dispatcher. */
int mmTimerExitThread(void)
{
  int boCallback;
  pthread_mutex_lock(&s_Mutex);
  boCallback = s_pRunning && pthread_equal(pthread_self(), s_Callback);
  if (boCallback)
    s_boExitRequested = 1;
  pthread_mutex_unlock(&s_Mutex);
  return boCallback;
}
