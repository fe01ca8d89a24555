/* Stand-in for the outside programs that the utility starts, finds and closes (osk,
 * DisplaySwitch, PopUpApp_Acc, uWebCam, LabCam, SAR): it waits until it is ended. Enter, sent to
 * DisplaySwitch, is not seen here. */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
