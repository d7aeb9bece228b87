/*
 * Stands in for the native keyboard LED library (KeyboardLed) that KeyboardLed.cs calls through
 * DllImport. There is no device here: UpdateKeyboardLeds copies the 6 x 22 Color32 grid it is
 * given into its own buffer every interval, on the caller's thread, until StopAll; nothing is sent
 * anywhere. The build compiles this file into libKeyboardLed.so beside the game's assemblies.
 */
#define _POSIX_C_SOURCE 200809L
#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define LED_COUNT (6 * 22)

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;
static int running;  /* loops now inside UpdateKeyboardLeds or RandomColorUpdate */
static int stopping; /* set by StopAll, cleared when the last loop leaves: a StopAll that comes
                        before the caller's thread reached its loop still stops that loop */
static unsigned char leds[LED_COUNT * 4]; /* r, g, b, a per LED, as the device would get them */

/* Fills the buffer each interval from colors, or with random colors for nKeys LEDs when colors
   is NULL, until StopAll. */
static void run(const unsigned char *colors, int updateIntervalMs, int nKeys)
{
    unsigned int seed = (unsigned int)time(NULL);
    struct timespec at;

    pthread_mutex_lock(&lock);
    running++;
    while (!stopping) {
        if (colors) {
            memcpy(leds, colors, sizeof leds);
        }
        else {
            for (int i = 0; i < nKeys * 4 && i < (int)sizeof leds; i++) {
                leds[i] = (unsigned char)rand_r(&seed);
            }
        }
        clock_gettime(CLOCK_REALTIME, &at);
        at.tv_sec += updateIntervalMs / 1000;
        at.tv_nsec += (long)(updateIntervalMs % 1000) * 1000000L;
        if (at.tv_nsec >= 1000000000L) {
            at.tv_sec++;
            at.tv_nsec -= 1000000000L;
        }
        while (!stopping && pthread_cond_timedwait(&wake, &lock, &at) != ETIMEDOUT) {
        }
    }
    if (--running == 0) {
        stopping = 0;
    }
    pthread_mutex_unlock(&lock);
}

/* The grid is the game's pinned Color32 array (never unpinned), so it can be read every interval
   for as long as the loop runs. */
void UpdateKeyboardLeds(const void *colors, int updateIntervalMs)
{
    run(colors, updateIntervalMs, 0);
}

void RandomColorUpdate(int updateIntervalMs, int nKeys)
{
    run(NULL, updateIntervalMs, nKeys);
}

void StopAll(void)
{
    pthread_mutex_lock(&lock);
    stopping = 1;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
}
