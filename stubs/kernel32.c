/*
 * Linux stand-in for the one Windows kernel32 call the game makes (src/Benchmark.cs):
 * QueryPerformanceCounter, here a monotonic counter in nanoseconds from clock_gettime. Written for
 * this project; the build compiles it to libkernel32.so beside the binaries.
 */
#include <time.h>

int QueryPerformanceCounter(long long *count)
{
    struct timespec now;
    if (count == 0 || clock_gettime(CLOCK_MONOTONIC, &now) != 0)
    {
        return 0;
    }
    *count = (long long)now.tv_sec * 1000000000LL + now.tv_nsec;
    return 1;
}
