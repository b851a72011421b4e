/* Stand-in for SUGIAPI.dll, the Sugi board's hardware library (027 SugiWrapper): fans, temperatures, disk bays,
 * CMOS settings, board id and power button, answered from and written to the simulated device
 * ($SystemDrive/device/state.txt, see device_state.h). Return codes as SugiWrapper names them: 1 success,
 * 12 invalid handle, 13 buffer underflow, 14 invalid location, 15 invalid speed, 16 invalid HDD power value,
 * 17 invalid AC power value, 33 board id unreadable (no device). */
#include "device_state.h"

enum { OP_SUCCESS = 1, INVALID_HANDLE = 12, BUFFER_UNDERFLOW = 13, INVALID_LOCATION = 14, INVALID_SPEED = 15,
       INVALID_HDD_POWER_VALUE = 16, INVALID_ACPOWER_VALUE = 17, FAILED_TO_GET_BOARD_ID = 33 };
enum { FAN_COUNT = 2, TEMP_COUNT = 3, HDD_COUNT = 8 };

typedef struct { int location; int temp; } temp_info;              /* SUGI_TEMP_INFORMATION */
typedef struct { int location; unsigned int speed; } fan_info;     /* SUGI_FAN_SPD_INFORMATION */
typedef struct { int location; int presence; int power; } hdd_info; /* SUGI_HDD_INFORMATION */
typedef struct { int acpower; int wol; int gbe; } cmos_info;       /* SUGI_CMOS_INFORMATION */

static const long nominal_rpm[] = { 3000, 2200, 1400, 0 };          /* FS_FULL, FS_HIGH, FS_SLOW, FS_STOP */
static int the_device;

int sugi_open(int platform, void **handle)
{
    (void)platform;
    *handle = &the_device;
    return OP_SUCCESS;
}

int sugi_close(void *handle)
{
    return handle == &the_device ? OP_SUCCESS : INVALID_HANDLE;
}

int sugi_getBoardID(void *handle, int *board)
{
    if (handle != &the_device)
        return INVALID_HANDLE;
    *board = (int)dev_get("board", 0);
    return *board ? OP_SUCCESS : FAILED_TO_GET_BOARD_ID;
}

int sugi_getFanInformation(void *handle, int loc, fan_info *buff, int size)
{
    char key[32];
    if (handle != &the_device)
        return INVALID_HANDLE;
    if (loc < 0 || loc > FAN_COUNT)
        return INVALID_LOCATION;
    int first = loc ? loc : 1, last = loc ? loc : FAN_COUNT;
    if (size < (int)sizeof(fan_info) * (last - first + 1))
        return BUFFER_UNDERFLOW;
    for (int i = first; i <= last; i++, buff++) {
        snprintf(key, sizeof key, "fan%d.rpm", i);
        buff->location = i;
        buff->speed = (unsigned int)dev_get(key, 0);
    }
    return OP_SUCCESS;
}

int sugi_setFanSpeed(void *handle, int loc, int speed)
{
    char key[32];
    if (handle != &the_device)
        return INVALID_HANDLE;
    if (loc < 0 || loc > FAN_COUNT)
        return INVALID_LOCATION;
    if (speed < 0 || speed > 3)
        return INVALID_SPEED;
    /* A new level brings the fan to its nominal rpm; the same level again leaves the tachometer as it is, so a
     * fan stopped in the device (fanN.rpm=0) stays stopped. */
    for (int i = loc ? loc : 1; i <= (loc ? loc : FAN_COUNT); i++) {
        snprintf(key, sizeof key, "fan%d.speed", i);
        if (dev_get(key, -1) == speed)
            continue;
        dev_set(key, speed);
        snprintf(key, sizeof key, "fan%d.rpm", i);
        dev_set(key, nominal_rpm[speed]);
    }
    return OP_SUCCESS;
}

int sugi_getTemperatureInformation(void *handle, int loc, temp_info *buff, int size)
{
    static const char *keys[] = { "temp.cpu1", "temp.cpu2", "temp.system" };
    if (handle != &the_device)
        return INVALID_HANDLE;
    if (loc < 0 || loc > TEMP_COUNT)
        return INVALID_LOCATION;
    int first = loc ? loc : 1, last = loc ? loc : TEMP_COUNT;
    if (size < (int)sizeof(temp_info) * (last - first + 1))
        return BUFFER_UNDERFLOW;
    for (int i = first; i <= last; i++, buff++) {
        buff->location = i;
        buff->temp = (int)dev_get(keys[i - 1], 0);
    }
    return OP_SUCCESS;
}

int sugi_getHDDInformation(void *handle, int loc, hdd_info *buff, int size)
{
    char key[32];
    if (handle != &the_device)
        return INVALID_HANDLE;
    if (loc < 0 || loc > HDD_COUNT)
        return INVALID_LOCATION;
    int first = loc ? loc : 1, last = loc ? loc : HDD_COUNT;
    if (size < (int)sizeof(hdd_info) * (last - first + 1))
        return BUFFER_UNDERFLOW;
    for (int i = first; i <= last; i++, buff++) {
        buff->location = i;
        snprintf(key, sizeof key, "hdd%d.present", i);
        buff->presence = dev_get(key, 0) ? 1 : 0;
        snprintf(key, sizeof key, "hdd%d.power", i);
        buff->power = buff->presence && dev_get(key, 0) ? 1 : 0;
    }
    return OP_SUCCESS;
}

int sugi_setHDDPower(void *handle, int loc, int power)
{
    char key[32];
    if (handle != &the_device)
        return INVALID_HANDLE;
    if (loc < 0 || loc > HDD_COUNT)
        return INVALID_LOCATION;
    if (power != 0 && power != 1)
        return INVALID_HDD_POWER_VALUE;
    for (int i = loc ? loc : 1; i <= (loc ? loc : HDD_COUNT); i++) {
        snprintf(key, sizeof key, "hdd%d.power", i);
        dev_set(key, power);
    }
    return OP_SUCCESS;
}

int sugi_getCMOSInformation(void *handle, cmos_info *buff, int size)
{
    if (handle != &the_device)
        return INVALID_HANDLE;
    if (size < (int)sizeof(cmos_info))
        return BUFFER_UNDERFLOW;
    buff->acpower = (int)dev_get("cmos.acpower", 0);
    buff->wol = (int)dev_get("cmos.wol", 0);
    buff->gbe = (int)dev_get("cmos.gbe", 0);
    return OP_SUCCESS;
}

int sugi_setCMOSACpower(void *handle, int acpower)
{
    if (handle != &the_device)
        return INVALID_HANDLE;
    if (acpower < 1 || acpower > 3)
        return INVALID_ACPOWER_VALUE;
    dev_set("cmos.acpower", acpower);
    return OP_SUCCESS;
}

int sugi_getPowerButtonStatus(void *handle, int *status)
{
    if (handle != &the_device)
        return INVALID_HANDLE;
    *status = (int)dev_get("button.power", 0);
    return OP_SUCCESS;
}
