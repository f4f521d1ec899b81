/*
 * Stand-in for the sound functions of coredll.dll (Windows CE) that SoundPlaying (009) imports:
 * sndPlaySound, PlaySound, waveOutSetVolume, waveOutGetVolume.
 * Nothing is played: the stand-in records the file it was asked to play, the flags and the volume,
 * and answers with them (stub_sound_state, for tests).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define SND_ASYNC    0x00000001u

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static char g_playing[1024];          /* file now playing, "" when stopped */
static uint32_t g_flags;              /* flags it was played with */
static uint32_t g_volume = 0xFFFFFFFFu; /* both channels at maximum */
static uint32_t g_plays;              /* number of sounds started */

static int play(const char *name, uint32_t flags)
{
    pthread_mutex_lock(&g_lock);
    if (name == NULL) {
        /* No sound: stop the one playing (also a looping one). */
        g_playing[0] = '\0';
        g_flags = 0;
        pthread_mutex_unlock(&g_lock);
        return 1;
    }
    snprintf(g_playing, sizeof g_playing, "%s", name);
    g_flags = flags;
    g_plays++;
    /* A synchronous sound has ended when the call returns. */
    if (!(flags & SND_ASYNC))
        g_playing[0] = '\0';
    pthread_mutex_unlock(&g_lock);
    return 1;
}

int sndPlaySound(const char *name, uint32_t flags)
{
    return play(name, flags);
}

int PlaySound(const char *name, void *module, uint32_t flags)
{
    (void)module;
    return play(name, flags);
}

uint32_t waveOutSetVolume(uint32_t device, uint32_t volume)
{
    if (device != 0)
        return 2; /* MMSYSERR_BADDEVICEID */
    pthread_mutex_lock(&g_lock);
    g_volume = volume;
    pthread_mutex_unlock(&g_lock);
    return 0;
}

uint32_t waveOutGetVolume(uint32_t device, uint32_t *volume)
{
    if (device != 0 || volume == NULL)
        return 2;
    pthread_mutex_lock(&g_lock);
    *volume = g_volume;
    pthread_mutex_unlock(&g_lock);
    return 0;
}

/* For tests: copies the file now playing into buf and returns the flags, volume and number of sounds started. */
void stub_sound_state(char *buf, int len, uint32_t *flags, uint32_t *volume, uint32_t *plays)
{
    pthread_mutex_lock(&g_lock);
    snprintf(buf, (size_t)len, "%s", g_playing);
    *flags = g_flags;
    *volume = g_volume;
    *plays = g_plays;
    pthread_mutex_unlock(&g_lock);
}
