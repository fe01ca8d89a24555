/* Stand-in for the advapi32 token calls that PowerCtrl.Reboot makes (Windows is not here): the
 * process token and its shutdown privilege. */
#include "stublog.h"

int OpenProcessToken(void *process, unsigned access, void **token)
{
    *token = (void *)1;
    return 1;
}

int LookupPrivilegeValue(const char *system, const char *name, long long *luid)
{
    *luid = 19; /* the shutdown privilege */
    return 1;
}

int AdjustTokenPrivileges(void *token, int disable_all, void *new_state, int length, void *previous, void *returned)
{
    stub_log("advapi32: AdjustTokenPrivileges enables the shutdown privilege");
    return 1;
}
