/* Stand-in for EC_Interface.dll, the embedded controller's driver (the device is not here).
 * 64 KiB of ports and 256 offsets, zero but for $EC_PORTS and $EC_OFFSETS at start, for instance
 * EC_PORTS="1080=f0,1081=a0,1083=5" (hex). The controller acts on the commands the utility sends:
 * a write to port 0x1084 with bit 7 set sets the brightness level, port 0x1083, to its low bits;
 * a write to port 0x1082 with bit 3 set turns on the radios of its high four bits in port 0x1081.
 * StartIO fails while $EC_STARTIO is 0. */
#include <stdint.h>
#include <string.h>
#include "stublog.h"

static uint8_t ports[65536];
static uint8_t offsets[256];
static uint16_t offset_ports[2] = { 0x62, 0x66 }, debug_ports[2];

static void load(uint8_t *mem, unsigned size, const char *setting)
{
    unsigned addr, value;
    int used;
    while (setting && sscanf(setting, "%x=%x%n", &addr, &value, &used) == 2) {
        if (addr < size)
            mem[addr] = (uint8_t)value;
        setting += used;
        setting += strspn(setting, ", ");
    }
}

__attribute__((constructor)) static void power_on(void)
{
    load(ports, sizeof ports, getenv("EC_PORTS"));
    load(offsets, sizeof offsets, getenv("EC_OFFSETS"));
}

int StartIO(void)
{
    const char *setting = getenv("EC_STARTIO");
    int ok = !(setting && strcmp(setting, "0") == 0);
    stub_log("EC: StartIO %s", ok ? "ok" : "failed");
    return ok;
}

void StopIO(void)
{
    stub_log("EC: StopIO");
}

uint8_t Read_Port(uint16_t address)
{
    return ports[address];
}

void Write_Port(uint16_t address, uint8_t value)
{
    stub_log("EC: Write_Port(0x%04x, 0x%02x)", address, value);
    ports[address] = value;
    if (address == 0x1084 && (value & 0x80))
        ports[0x1083] = value & 0x7F;
    if (address == 0x1082 && (value & 0x08))
        ports[0x1081] = value & 0xF0;
}

uint8_t Read_Offset(uint8_t index)
{
    return offsets[index];
}

void Write_Offset(uint8_t index, uint8_t value)
{
    stub_log("EC: Write_Offset(0x%02x, 0x%02x) through ports 0x%x/0x%x", index, value, offset_ports[0], offset_ports[1]);
    offsets[index] = value;
}

void Modify_offset_Port(uint16_t index_port, uint16_t data_port)
{
    stub_log("EC: Modify_offset_Port(0x%x, 0x%x)", index_port, data_port);
    offset_ports[0] = index_port;
    offset_ports[1] = data_port;
}

void Modify_debug_Port(uint16_t index_port, uint16_t data_port)
{
    stub_log("EC: Modify_debug_Port(0x%x, 0x%x)", index_port, data_port);
    debug_ports[0] = index_port;
    debug_ports[1] = data_port;
}
