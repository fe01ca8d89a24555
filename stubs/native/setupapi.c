/* Stand-in for SetupAPI's device list (the devices are not here). $SETUPAPI_DEVICES gives the
 * device instance IDs of each class, classes apart by ';', IDs by ',', for instance
 * "4d36e972-e325-11ce-bfc1-08002be10318=USB\VID_0BDA&PID_8176\1,PCI\VEN_8086&DEV_0085\2". */
#include <stdint.h>
#include <string.h>
#include <strings.h>
#include <stdio.h>
#include <stdlib.h>

typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { uint32_t cbSize; GUID ClassGuid; uint32_t DevInst; void *Reserved; } SP_DEVINFO_DATA;
typedef struct { GUID guid; int count; char ids[64][260]; } DEVICE_SET;

void *SetupDiGetClassDevs(const GUID *guid, const char *enumerator, void *parent, uint32_t flags)
{
    char name[40], *setting, *cls, *save;
    const char *env = getenv("SETUPAPI_DEVICES");
    DEVICE_SET *set = calloc(1, sizeof *set);
    set->guid = *guid;
    snprintf(name, sizeof name, "%08x-%04x-%04x-%02x%02x-%02x%02x%02x%02x%02x%02x", guid->d1, guid->d2, guid->d3,
             guid->d4[0], guid->d4[1], guid->d4[2], guid->d4[3], guid->d4[4], guid->d4[5], guid->d4[6], guid->d4[7]);
    setting = strdup(env ? env : "");
    for (cls = strtok_r(setting, ";", &save); cls; cls = strtok_r(NULL, ";", &save)) {
        char *ids = strchr(cls, '='), *id, *save_id;
        if (!ids)
            continue;
        *ids++ = 0;
        cls += strspn(cls, " {");
        if (strncasecmp(cls, name, 36) != 0)
            continue;
        for (id = strtok_r(ids, ",", &save_id); id && set->count < 64; id = strtok_r(NULL, ",", &save_id))
            snprintf(set->ids[set->count++], 260, "%s", id);
    }
    free(setting);
    return set;
}

int SetupDiEnumDeviceInfo(DEVICE_SET *set, uint32_t index, SP_DEVINFO_DATA *data)
{
    if ((int)index >= set->count)
        return 0;
    data->ClassGuid = set->guid;
    data->DevInst = index;
    return 1;
}

int SetupDiGetDeviceInstanceId(DEVICE_SET *set, SP_DEVINFO_DATA *data, char *id, uint32_t size, uint32_t *required)
{
    const char *found = set->ids[data->DevInst];
    if (required)
        *required = (uint32_t)strlen(found) + 1;
    if (strlen(found) + 1 > size)
        return 0;
    strcpy(id, found);
    return 1;
}

int SetupDiDestroyDeviceInfoList(DEVICE_SET *set)
{
    free(set);
    return 1;
}
