/*
 * Stands in for the native keyboard LED library (KeyboardLed) that KeyboardLed.cs calls through
 * DllImport. There is no device here: UpdateKeyboardLeds hands the 6 x 22 Color32 grid to a worker
 * thread of the library that copies it into the library's own buffer every interval until
 * StopAll; nothing is sent anywhere. The build compiles this file into libKeyboardLed.so beside
 * the game's assemblies.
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
static pthread_t worker;
static int running, stopping;
static const unsigned char *grid; /* the game's pinned grid, or NULL for random colours */
static int interval, randomKeys;
static unsigned char leds[LED_COUNT * 4]; /* r, g, b, a per LED, as the device would get them */

static void *update(void *unused)
{
    unsigned int seed = (unsigned int)time(NULL);
    struct timespec at;

    pthread_mutex_lock(&lock);
    while (!stopping) {
        if (grid) {
            memcpy(leds, grid, sizeof leds);
        }
        else {
            for (int i = 0; i < randomKeys * 4 && i < (int)sizeof leds; i++) {
                leds[i] = (unsigned char)rand_r(&seed);
            }
        }
        clock_gettime(CLOCK_REALTIME, &at);
        at.tv_sec += interval / 1000;
        at.tv_nsec += (long)(interval % 1000) * 1000000L;
        if (at.tv_nsec >= 1000000000L) {
            at.tv_sec++;
            at.tv_nsec -= 1000000000L;
        }
        while (!stopping && pthread_cond_timedwait(&wake, &lock, &at) != ETIMEDOUT) {
        }
    }
    pthread_mutex_unlock(&lock);
    return unused;
}

/* Starts the worker, or points the running one at the new grid and interval. */
static void start(const unsigned char *colors, int updateIntervalMs, int nKeys)
{
    pthread_mutex_lock(&lock);
    grid = colors;
    interval = updateIntervalMs;
    randomKeys = nKeys;
    if (!running) {
        stopping = 0;
        running = pthread_create(&worker, NULL, update, NULL) == 0;
    }
    pthread_mutex_unlock(&lock);
}

/* The grid is the game's pinned Color32 array, never unpinned, so it can be read every interval. */
void UpdateKeyboardLeds(const void *colors, int updateIntervalMs)
{
    start(colors, updateIntervalMs, 0);
}

void RandomColorUpdate(int updateIntervalMs, int nKeys)
{
    start(NULL, updateIntervalMs, nKeys);
}

void StopAll(void)
{
    pthread_mutex_lock(&lock);
    int wasRunning = running;
    stopping = 1;
    running = 0;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    if (wasRunning) {
        pthread_join(worker, NULL);
    }
}
