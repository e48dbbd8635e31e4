/* Stands in for the Kernel32 entries the TOOL assembly calls (QueryPerformanceCounter/Frequency, LoadLibrary). */
#include <dlfcn.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

int QueryPerformanceFrequency(int64_t *freq)
{
	*freq = 1000000000;
	return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
	struct timespec ts;
	if (clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
		return 0;
	*count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
	return 1;
}

/* Windows paths come in with backslashes; the library is opened under the same name with slashes. */
uint32_t LoadLibrary(const char *name)
{
	char *path = strdup(name);
	for (char *p = path; *p; p++)
		if (*p == '\\')
			*p = '/';
	void *handle = dlopen(path, RTLD_NOW);
	free(path);
	return handle != NULL;
}
