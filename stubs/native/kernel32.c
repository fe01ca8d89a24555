/* Stand-in for the kernel32 calls that the program makes itself (Windows is not here): modules
 * through dlopen, dlsym and dlclose. Mono maps "kernel32.dll" to the runtime, so this library is
 * loaded with LD_PRELOAD. */
#include <dlfcn.h>
#include <stddef.h>

void *LoadLibrary(const char *name)
{
    return dlopen(name, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
    return module ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    return module && dlclose(module) == 0;
}

void *GetCurrentProcess(void)
{
    return (void *)-1;
}
