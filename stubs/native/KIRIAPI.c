/* Stand-in for KIRIAPI.dll, the Kiri board's driver library (KiriWrapperLibrary.KiriWrapper): board id, fans,
 * temperatures, power supply, disk bays and the board's LEDs, answered from and written to the simulated device
 * ($SystemDrive/device/state.txt, see device_state.h). 0 is success, 1 a buffer too small, 2 a bad argument, 3 no
 * device. Records as KiriWrapper marshals them: fans 1 left rear (fan1), 2 right rear (fan2), 3 front (fan3);
 * temperatures 1 CPU1, 2 system, 3 system 2, 4 HDD area 1, 5 HDD area 2; disk bays 1-12 (hdd1-hdd12).
 * The board id is the device's kiri.board. */
#include "device_state.h"

enum { DRIVER_SUCCESS = 0, BUFFER_UNDERFLOW = 1, INVALID_PARAMETER = 2, NO_DEVICE = 3 };
enum { FAN_COUNT = 3, TEMP_COUNT = 5, HDD_COUNT = 12 };
enum { PS_UNKNOWN = 0, PS_FINE = 1, PS_BROKEN = 2 };                   /* KIRI_PSU_STATUS */
enum { ESTTS_UNKNOW = 0, ESTTS_NORMAL = 1, ESTTS_FAIL = 2 };           /* KIRI_HDD_ERR_STTS */

typedef struct { int location; int temp; } temp_info;                  /* KIRI_TEMP_INFORMATION */
typedef struct { int location; unsigned int speed; } fan_info;         /* KIRI_FAN_SPD_INFORMATION */
typedef struct {                                                       /* KIRI_HDD_INFORMATION */
    int slot, power, presence;
    long long capacity;
    char model[40];
    int err;
} hdd_info;

/* KIRI_FAN_SPEED: full, high, low1, slow, low2 */
static const long nominal_rpm[] = { 3000, 2200, 1800, 1400, 1000 };
static const char *led_value[] = { "off", "on", "blink" };

int kiri_getBoardID(int *board)
{
    *board = (int)dev_get("kiri.board", -1);
    return *board >= 0 ? DRIVER_SUCCESS : NO_DEVICE;
}

int kiri_getTemperatureInformation(temp_info *buff, int size)
{
    static const char *keys[] = { "temp.cpu1", "temp.system", "temp.system2", "temp.hdd1", "temp.hdd2" };
    if (size < (int)sizeof(temp_info) * TEMP_COUNT)
        return BUFFER_UNDERFLOW;
    for (int i = 1; i <= TEMP_COUNT; i++, buff++) {
        buff->location = i;
        buff->temp = (int)dev_get(keys[i - 1], 0);
    }
    return DRIVER_SUCCESS;
}

int kiri_getFanInformation(fan_info *buff, int size)
{
    char key[32];
    if (size < (int)sizeof(fan_info) * FAN_COUNT)
        return BUFFER_UNDERFLOW;
    for (int i = 1; i <= FAN_COUNT; i++, buff++) {
        snprintf(key, sizeof key, "fan%d.rpm", i);
        buff->location = i;
        buff->speed = (unsigned int)dev_get(key, 0);
    }
    return DRIVER_SUCCESS;
}

/* The board drives all of its fans at one speed. */
int kiri_setFanSpeed(int speed)
{
    char key[32];
    if (speed < 0 || speed > 4)
        return INVALID_PARAMETER;
    for (int i = 1; i <= FAN_COUNT; i++) {
        snprintf(key, sizeof key, "fan%d.speed", i);
        dev_set(key, speed);
        snprintf(key, sizeof key, "fan%d.rpm", i);
        dev_set(key, nominal_rpm[speed]);
    }
    return DRIVER_SUCCESS;
}

int kiri_getPsuStatus(int *status)
{
    long psu = dev_get("psu", -1);
    *status = psu < 0 ? PS_UNKNOWN : psu ? PS_FINE : PS_BROKEN;
    return DRIVER_SUCCESS;
}

int kiri_getHddInformation(hdd_info *buff, int size)
{
    char key[32], smart[16];
    if (size < (int)sizeof(hdd_info) * HDD_COUNT)
        return BUFFER_UNDERFLOW;
    memset(buff, 0, sizeof(hdd_info) * HDD_COUNT);
    for (int i = 1; i <= HDD_COUNT; i++, buff++) {
        buff->slot = i;
        snprintf(key, sizeof key, "hdd%d.present", i);
        buff->presence = dev_get(key, 0) != 0;
        if (!buff->presence)
            continue;
        snprintf(key, sizeof key, "hdd%d.power", i);
        buff->power = dev_get(key, 0) != 0;
        snprintf(key, sizeof key, "hdd%d.capacity", i);
        buff->capacity = dev_get(key, 0);
        snprintf(key, sizeof key, "hdd%d.model", i);
        dev_get_str(key, "", buff->model, sizeof buff->model);
        snprintf(key, sizeof key, "hdd%d.smart", i);
        dev_get_str(key, "", smart, sizeof smart);
        buff->err = !buff->power ? ESTTS_UNKNOW : strcmp(smart, "fail") == 0 ? ESTTS_FAIL : ESTTS_NORMAL;
    }
    return DRIVER_SUCCESS;
}

int kiri_setHddPower(int loc, int power)
{
    char key[32];
    if (loc < 1 || loc > HDD_COUNT || power < 0 || power > 1)
        return INVALID_PARAMETER;
    snprintf(key, sizeof key, "hdd%d.power", loc);
    return dev_set(key, power) ? DRIVER_SUCCESS : NO_DEVICE;
}

int kiri_setHddErrLed(int loc, int led)
{
    char key[32];
    if (loc < 1 || loc > HDD_COUNT || led < 0 || led > 1)
        return INVALID_PARAMETER;
    snprintf(key, sizeof key, "led.sata%d_error", loc);
    return dev_set_str(key, led_value[led]) ? DRIVER_SUCCESS : NO_DEVICE;
}

int kiri_setPowerLED(int led)
{
    if (led < 0 || led > 2)
        return INVALID_PARAMETER;
    return dev_set_str("led.power", led_value[led]) ? DRIVER_SUCCESS : NO_DEVICE;
}

int kiri_setSYSAlarmLED(unsigned int led)
{
    if (led > 2)
        return INVALID_PARAMETER;
    return dev_set_str("led.alarm", led_value[led]) ? DRIVER_SUCCESS : NO_DEVICE;
}
