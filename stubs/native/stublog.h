/* Shared by the stand-ins: each records what it is asked to do, one line on stderr, or appended
 * to the file named by $STUBS_LOG when that is set. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>

static void stub_log(const char *fmt, ...)
{
    const char *path = getenv("STUBS_LOG");
    FILE *f = (path && *path) ? fopen(path, "a") : NULL;
    va_list ap;
    va_start(ap, fmt);
    vfprintf(f ? f : stderr, fmt, ap);
    va_end(ap);
    fputc('\n', f ? f : stderr);
    if (f)
        fclose(f);
    else
        fflush(stderr);
}
