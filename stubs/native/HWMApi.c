/* Stand-in for HWMApi.dll, the Matsu board's hardware library (018 MatsuWrapper): fans, temperatures, disk bays,
 * board id and power button, answered from and written to the simulated device ($SystemDrive/device/state.txt, see
 * device_state.h). Return codes as MatsuWrapper names them: 0 success, 1 buffer underflow (the size needed is written
 * back), -1 failure; wha_open gives -1 as its handle when it fails. Locations count from 1, 0 asks for all of them:
 * fans 1 left rear (fan1), 2 right rear (fan2), 3 bay 1 (fan3), 4 bay 2 (fan4); temperatures 1 CPU1, 2 CPU2, 3 system;
 * disks 1-8 (hdd1-hdd8). The board id is the device's matsu.board (0 BOX2BAY ... 4 1U4BAY). */
#include "device_state.h"

enum { OP_SUCCESS = 0, BUFFER_UNDERFLOW = 1, OP_FAILURE = -1 };
enum { FAN_COUNT = 4, TEMP_COUNT = 3, HDD_COUNT = 8 };
enum { HP_POWER_ON = 0, HP_POWER_OFF = 1 };                         /* HDD_POWER */
enum { HS_PRESENCE = 0, HS_ABSENCE = 1 };                           /* HDD_STATUS */

typedef struct { int location; int temp; } temp_info;               /* TEMP_INFORMATION */
typedef struct { int location; unsigned int speed; } fan_info;      /* FAN_INFORMATION */
typedef struct { int location; int power; int presence; } hdd_info; /* HDD_INFORMATION */

static const long nominal_rpm[] = { 3000, 2200, 1400, 0 };          /* FS_FULL, FS_HIGH, FS_SLOW, FS_STOP */
static int the_device;

/* First and last location a call covers (0 = all of count); 0 when loc is out of range or the buffer too small. */
static int span(int loc, int count, int record, int *size, int *first, int *last)
{
    if (loc < 0 || loc > count)
        return 0;
    *first = loc ? loc : 1;
    *last = loc ? loc : count;
    int needed = record * (*last - *first + 1);
    if (*size < needed) {
        *size = needed;
        return 0;
    }
    *size = needed;
    return 1;
}

void *wha_open(int platform)
{
    (void)platform;
    return &the_device;
}

int wha_close(void *handle)
{
    return handle == &the_device ? OP_SUCCESS : OP_FAILURE;
}

int wha_getBoardID(void *handle, int *board)
{
    if (handle != &the_device)
        return OP_FAILURE;
    *board = (int)dev_get("matsu.board", -1);
    return *board >= 0 ? OP_SUCCESS : OP_FAILURE;
}

int wha_getFanInformation(void *handle, int loc, fan_info *buff, int *size)
{
    char key[32];
    int first, last;
    if (handle != &the_device)
        return OP_FAILURE;
    if (!span(loc, FAN_COUNT, sizeof(fan_info), size, &first, &last))
        return loc < 0 || loc > FAN_COUNT ? OP_FAILURE : BUFFER_UNDERFLOW;
    for (int i = first; i <= last; i++, buff++) {
        snprintf(key, sizeof key, "fan%d.rpm", i);
        buff->location = i;
        buff->speed = (unsigned int)dev_get(key, 0);
    }
    return OP_SUCCESS;
}

int wha_setFanSpeed(void *handle, int loc, int speed)
{
    char key[32];
    if (handle != &the_device || loc < 0 || loc > FAN_COUNT || speed < 0 || speed > 3)
        return OP_FAILURE;
    for (int i = loc ? loc : 1; i <= (loc ? loc : FAN_COUNT); i++) {
        snprintf(key, sizeof key, "fan%d.speed", i);
        dev_set(key, speed);
        snprintf(key, sizeof key, "fan%d.rpm", i);
        dev_set(key, nominal_rpm[speed]);
    }
    return OP_SUCCESS;
}

int wha_getTemperatureInformation(void *handle, int loc, temp_info *buff, int *size)
{
    static const char *keys[] = { "temp.cpu1", "temp.cpu2", "temp.system" };
    int first, last;
    if (handle != &the_device)
        return OP_FAILURE;
    if (!span(loc, TEMP_COUNT, sizeof(temp_info), size, &first, &last))
        return loc < 0 || loc > TEMP_COUNT ? OP_FAILURE : BUFFER_UNDERFLOW;
    for (int i = first; i <= last; i++, buff++) {
        buff->location = i;
        buff->temp = (int)dev_get(keys[i - 1], 0);
    }
    return OP_SUCCESS;
}

/* Presence and power of the bays asked for; both calls fill the whole record. */
static int hdd_records(void *handle, int loc, hdd_info *buff, int *size)
{
    char key[32];
    int first, last;
    if (handle != &the_device)
        return OP_FAILURE;
    if (!span(loc, HDD_COUNT, sizeof(hdd_info), size, &first, &last))
        return loc < 0 || loc > HDD_COUNT ? OP_FAILURE : BUFFER_UNDERFLOW;
    for (int i = first; i <= last; i++, buff++) {
        buff->location = i;
        snprintf(key, sizeof key, "hdd%d.present", i);
        int present = dev_get(key, 0) != 0;
        snprintf(key, sizeof key, "hdd%d.power", i);
        buff->presence = present ? HS_PRESENCE : HS_ABSENCE;
        buff->power = present && dev_get(key, 0) ? HP_POWER_ON : HP_POWER_OFF;
    }
    return OP_SUCCESS;
}

int wha_getHDDPresence(void *handle, int loc, hdd_info *buff, int *size)
{
    return hdd_records(handle, loc, buff, size);
}

int wha_getHDDPower(void *handle, int loc, hdd_info *buff, int *size)
{
    return hdd_records(handle, loc, buff, size);
}

int wha_setHDDPower(void *handle, int loc, int power)
{
    char key[32];
    if (handle != &the_device || loc < 0 || loc > HDD_COUNT || (power != HP_POWER_ON && power != HP_POWER_OFF))
        return OP_FAILURE;
    for (int i = loc ? loc : 1; i <= (loc ? loc : HDD_COUNT); i++) {
        snprintf(key, sizeof key, "hdd%d.power", i);
        dev_set(key, power == HP_POWER_ON);
    }
    return OP_SUCCESS;
}

int wha_getPowerButtonStatus(void *handle, int *status)
{
    if (handle != &the_device)
        return OP_FAILURE;
    *status = (int)dev_get("button.power", 0);
    return OP_SUCCESS;
}
