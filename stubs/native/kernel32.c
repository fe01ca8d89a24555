/* Stand-in for the kernel32 calls that the program makes itself (Windows is not here): modules
 * through dlopen, dlsym and dlclose. Mono maps "kernel32.dll" to the runtime, so this library is
 * loaded with LD_PRELOAD. As on Windows, each load counts, and a module that was freed as often
 * as it was loaded, or never handed out, has no procedures and cannot be freed. */
#include <dlfcn.h>
#include <pthread.h>
#include <stddef.h>

#define MAX_MODULES 64

static struct { void *handle; int loads; } modules[MAX_MODULES];
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* The slot of a module handed out and not yet freed, or of a free slot for NULL. */
static int find(void *handle)
{
    int i;
    for (i = 0; i < MAX_MODULES; i++)
        if (modules[i].handle == handle)
            return i;
    return -1;
}

void *LoadLibrary(const char *name)
{
    void *handle = dlopen(name, RTLD_NOW);
    int slot;
    pthread_mutex_lock(&lock);
    slot = handle ? find(handle) : -1;
    if (handle && slot < 0)
        slot = find(NULL);
    if (slot >= 0) {
        modules[slot].handle = handle;
        modules[slot].loads++;
    }
    pthread_mutex_unlock(&lock);
    return handle;
}

void *GetProcAddress(void *module, const char *name)
{
    int loaded;
    pthread_mutex_lock(&lock);
    loaded = module && find(module) >= 0;
    pthread_mutex_unlock(&lock);
    return loaded ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    int slot;
    pthread_mutex_lock(&lock);
    slot = module ? find(module) : -1;
    if (slot >= 0 && --modules[slot].loads == 0)
        modules[slot].handle = NULL;
    pthread_mutex_unlock(&lock);
    return slot >= 0 && dlclose(module) == 0;
}

void *GetCurrentProcess(void)
{
    return (void *)-1;
}
