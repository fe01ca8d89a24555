/* Stand-in for dpinst.exe, the Windows driver package installer (a host program): it records the
 * arguments of each call as a line in dpinst.log beside itself, and installs nothing. */
#include <libgen.h>
#include <limits.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    char exe[PATH_MAX] = "", log[PATH_MAX + 16];
    ssize_t n = readlink("/proc/self/exe", exe, sizeof exe - 1);
    FILE *f;
    exe[n > 0 ? n : 0] = 0;
    snprintf(log, sizeof log, "%s/dpinst.log", dirname(exe));
    if (!(f = fopen(log, "a")))
        return 1;
    for (int i = 1; i < argc; i++)
        fprintf(f, "%s%s", i > 1 ? " " : "", argv[i]);
    fputc('\n', f);
    fclose(f);
    return 0;
}
