/* Stand-in for LPCtoHID.dll, the LPC joystick driver (the G-sensor seen as a joystick; the device
 * is not here). Reports fail until StartIO; after it the axes rest at the middle of the range last
 * given to SetJoystickRange. The mode, button and ports it is given are kept. */
#include <stdint.h>
#include "stublog.h"

typedef struct { uint16_t X_Axis, Y_Axis, Z_Axis; } GS_READREPORT;
typedef struct { uint16_t X_Med, X_Min, X_Max, Y_Med, Y_Min, Y_Max; } JK_RANGE;

static int started;
static JK_RANGE range = { 0x7FFF, 0, 0xFFFF, 0x7FFF, 0, 0xFFFF };
static uint8_t report_id_mode, button;
static uint16_t debug_ports[2] = { 0x62, 0x66 }, acpi_base = 0x128;

int StartIO(void)
{
    started = 1;
    stub_log("LPC: StartIO");
    return 1;
}

void StopIO(void)
{
    started = 0;
    stub_log("LPC: StopIO");
}

int ReadJoystickReport(GS_READREPORT *report)
{
    if (!started)
        return 0;
    report->X_Axis = (uint16_t)((range.X_Min + range.X_Max) / 2);
    report->Y_Axis = (uint16_t)((range.Y_Min + range.Y_Max) / 2);
    report->Z_Axis = 0;
    return 1;
}

int SET_REPORT_ID_MODE(uint8_t mode)
{
    report_id_mode = mode;
    stub_log("LPC: report ID mode %u", report_id_mode);
    return 1;
}

int SET_BUTTON(uint8_t status)
{
    button = status;
    stub_log("LPC: button 0x%02x", button);
    return 1;
}

int SetJoystickRange(JK_RANGE *new_range)
{
    range = *new_range;
    stub_log("LPC: range X %u..%u, Y %u..%u", range.X_Min, range.X_Max, range.Y_Min, range.Y_Max);
    return 1;
}

int ModifyDebugPort(uint16_t index_port, uint16_t data_port)
{
    debug_ports[0] = index_port;
    debug_ports[1] = data_port;
    stub_log("LPC: debug ports 0x%x/0x%x", debug_ports[0], debug_ports[1]);
    return 1;
}

int ModifyAcpiAddress(uint16_t base)
{
    acpi_base = base;
    stub_log("LPC: ACPI base 0x%x", acpi_base);
    return 1;
}
