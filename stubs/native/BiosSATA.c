/* Stand-in for BiosSATA.dll, the SATA driver library through which BiosSATAAccessor.BiosSATA talks to the Bios
 * platform's RAID box (002 BiosWrapper): ATA IDENTIFY of the system drives and the box's vendor SMART commands, answered
 * from and written to the simulated device ($SystemDrive/device/state.txt, see device_state.h).
 * System drive 0 is the box's RAID volume: its IDENTIFY model is the device's bios.model (the Bios platform is the box
 * whose model holds "Storage_Array"), its size follows raid.level and the capacities of the bays in raid.drives; no
 * other system drive answers. Its members are bays 1-16 (hdd1-hdd16). Byte blocks as 002 reads them:
 *   array status (512 B): [0] RAID status (0 optimal, 1 partially degraded, 2 degraded, 4 rebuild, 6 broken, 255 no
 *     volume), [1..16] bay status (0 online, 1 failed, 3 rebuild, 255 empty or no member), [64] drives in the box,
 *     [65] RAID mode (raid.level; 10 is 16), [96] fan count, [97..] fan status (0 turning), [125] power supply count,
 *     [126] its status (0 fine), [146..147] system temperature (tenths, low byte first)
 *   IDENTIFY (512 B): serial @20, firmware @46, model @54 (ASCII, bytes of each word swapped), sectors @200 (LE u64)
 *   parameter block (512 B): kept as hex in bios.parameter; SMARTSetInitialize starts raid.task=init
 *   smartctl text (-H -A) of a member from hddN.smart, hddN.temp, hddN.media_errors, hddN.other_errors
 * Each call returns the bytes written, or -1 when the drive does not answer. */
#include "device_state.h"

enum { CMD_READ_PARAMETER = 1, CMD_GET_ARRAY_STATUS = 2, CMD_GET_DRIVE_IDENTIFY = 3, CMD_SET_PARAMETER = 4,
       CMD_SET_INITIALIZE = 5 };
enum { SECTOR = 512, BAYS = 16, FANS = 2 };

static long bay_get(int bay, const char *field, long def)
{
    char key[48];
    snprintf(key, sizeof key, "hdd%d.%s", bay, field);
    return dev_get(key, def);
}

static void bay_get_str(int bay, const char *field, char *value, size_t size)
{
    char key[48];
    snprintf(key, sizeof key, "hdd%d.%s", bay, field);
    dev_get_str(key, "", value, size);
}

/* Bays of the RAID volume, from raid.drives; their number. */
static int members(int *bays)
{
    char list[128], *end;
    int n = 0;
    dev_get_str("raid.drives", "", list, sizeof list);
    for (char *p = list; n < BAYS; p = end) {
        long bay = strtol(p, &end, 10);
        if (end == p)
            break;
        if (bay >= 1 && bay <= BAYS)
            bays[n++] = (int)bay;
    }
    return n;
}

static int is_member(int bay)
{
    int bays[BAYS], n = members(bays);
    for (int i = 0; i < n; i++)
        if (bays[i] == bay)
            return 1;
    return 0;
}

/* Bay status byte: 0 online, 1 failed, 3 rebuild, 255 empty or not in the volume. */
static int bay_status(int bay)
{
    char raid[32];
    if (!bay_get(bay, "present", 0) || !is_member(bay))
        return 255;
    bay_get_str(bay, "raid", raid, sizeof raid);
    if (!raid[0] || strcmp(raid, "Online") == 0)
        return bay_get(bay, "power", 0) ? 0 : 1;
    return strcmp(raid, "Rebuild") == 0 ? 3 : 1;
}

static int raid_status(void)
{
    int bays[BAYS], n = members(bays), down = 0, rebuild = 0;
    long level = dev_get("raid.level", 5);
    if (n == 0)
        return 255;
    for (int i = 0; i < n; i++) {
        int s = bay_status(bays[i]);
        rebuild |= s == 3;
        down += s != 0;
    }
    int redundancy = level == 0 ? 0 : level == 6 ? 2 : 1;
    if (down > redundancy)
        return 6;
    if (rebuild)
        return 4;
    return down == 0 ? 0 : level == 6 && down == 1 ? 1 : 2;
}

/* Sectors of the RAID volume: its level over the smallest member. */
static unsigned long long volume_sectors(void)
{
    int bays[BAYS], n = members(bays);
    long level = dev_get("raid.level", 5);
    long long smallest = 0;
    for (int i = 0; i < n; i++) {
        long long c = bay_get(bays[i], "capacity", 0);
        if (i == 0 || c < smallest)
            smallest = c;
    }
    int data = level == 0 ? n : level == 1 ? 1 : level == 6 ? n - 2 : level == 10 ? n / 2 : n - 1;
    return data > 0 ? (unsigned long long)smallest * data / SECTOR : 0;
}

/* ATA string: padded with spaces, the two bytes of each word swapped. */
static void ata_string(unsigned char *at, const char *text, int length)
{
    for (int i = 0; i < length; i++) {
        size_t n = strlen(text);
        at[i ^ 1] = i < (int)n ? (unsigned char)text[i] : ' ';
    }
}

static int identify(unsigned char *buff, int size, const char *serial, const char *model, unsigned long long sectors)
{
    unsigned char data[SECTOR] = { 0 };
    ata_string(data + 20, serial, 20);
    ata_string(data + 46, "SIM0001", 8);
    ata_string(data + 54, model, 40);
    for (int i = 0; i < 8; i++)
        data[200 + i] = (unsigned char)(sectors >> (8 * i));
    data[213] = 0x40;                                   /* word 106: valid, one logical sector per physical one */
    int n = size < SECTOR ? size : SECTOR;
    memcpy(buff, data, (size_t)n);
    return n;
}

/* Only system drive 0 answers: the RAID box, while the device names its model. */
static int the_box(int diskNo, char *model, size_t size)
{
    dev_get_str("bios.model", "", model, size);
    return diskNo == 0 && model[0];
}

int bsa_identifyDevice(int diskNo, unsigned char *buff, int size)
{
    char model[48];
    if (!the_box(diskNo, model, sizeof model))
        return -1;
    return identify(buff, size, "SIMARRAY0", model, volume_sectors());
}

static int array_status(unsigned char *buff, int size)
{
    unsigned char data[SECTOR] = { 0 };
    char key[32];
    int drives = 0;
    long level = dev_get("raid.level", 5), temp = dev_get("temp.system", 0) * 10;
    data[0] = (unsigned char)raid_status();
    for (int bay = 1; bay <= BAYS; bay++) {
        data[bay] = (unsigned char)bay_status(bay);
        drives += bay_get(bay, "present", 0) != 0;
    }
    data[64] = (unsigned char)drives;
    data[65] = (unsigned char)(level == 10 ? 16 : level);
    data[96] = FANS;
    for (int fan = 1; fan <= FANS; fan++) {
        snprintf(key, sizeof key, "fan%d.rpm", fan);
        data[96 + fan] = dev_get(key, 0) > 0 ? 0 : 1;
    }
    data[125] = 1;
    data[126] = dev_get("psu", 1) ? 0 : 1;
    data[146] = (unsigned char)(temp & 0xff);
    data[147] = (unsigned char)(temp >> 8);
    int n = size < SECTOR ? size : SECTOR;
    memcpy(buff, data, (size_t)n);
    return n;
}

static int read_parameter(unsigned char *buff, int size)
{
    char hex[2 * SECTOR + 1];
    int n = size < SECTOR ? size : SECTOR;
    dev_get_str("bios.parameter", "", hex, sizeof hex);
    memset(buff, 0, (size_t)n);
    for (int i = 0; i < n && hex[2 * i] && hex[2 * i + 1]; i++) {
        unsigned int byte;
        sscanf(hex + 2 * i, "%2x", &byte);
        buff[i] = (unsigned char)byte;
    }
    return n;
}

int bsa_smartCommand(int diskNo, int command, int member, unsigned char *buff, int size)
{
    char model[48], serial[24];
    if (!the_box(diskNo, model, sizeof model))
        return -1;
    switch (command) {
    case CMD_READ_PARAMETER:
        return read_parameter(buff, size);
    case CMD_GET_ARRAY_STATUS:
        return array_status(buff, size);
    case CMD_GET_DRIVE_IDENTIFY:
        if (member < 0 || member >= BAYS || !bay_get(member + 1, "present", 0))
            return -1;
        bay_get_str(member + 1, "model", model, sizeof model);
        snprintf(serial, sizeof serial, "SIMHDD%04d", member + 1);
        return identify(buff, size, serial, model, (unsigned long long)bay_get(member + 1, "capacity", 0) / SECTOR);
    }
    return -1;
}

int bsa_smartWrite(int diskNo, int command, unsigned char *buff, int size)
{
    char model[48], hex[2 * SECTOR + 1];
    if (!the_box(diskNo, model, sizeof model))
        return -1;
    if (command == CMD_SET_INITIALIZE)
        return dev_set_str("raid.task", "init") ? 0 : -1;
    if (command != CMD_SET_PARAMETER || !buff || size > SECTOR)
        return -1;
    for (int i = 0; i < size; i++)
        snprintf(hex + 2 * i, 3, "%02x", buff[i]);
    return dev_set_str("bios.parameter", hex) ? size : -1;
}

/* smartctl -H -A of member drive `member` (bay member + 1). */
int bsa_getSmartCtl(int diskNo, int member, char *text, int size)
{
    char model[48], smart[16];
    if (!the_box(diskNo, model, sizeof model) || member < 0 || member >= BAYS || !bay_get(member + 1, "present", 0))
        return -1;
    int bay = member + 1;
    bay_get_str(bay, "smart", smart, sizeof smart);
    int failing = strcmp(smart, "fail") == 0;
    long temp = bay_get(bay, "temp", 0);
    int n = snprintf(text, (size_t)size,
        "=== START OF READ SMART DATA SECTION ===\n"
        "SMART overall-health self-assessment test result: %s\n"
        "\n"
        "SMART Attributes Data Structure revision number: 16\n"
        "Vendor Specific SMART Attributes with Thresholds:\n"
        "ID# ATTRIBUTE_NAME          FLAG     VALUE WORST THRESH TYPE      UPDATED  WHEN_FAILED RAW_VALUE\n"
        "  1 Raw_Read_Error_Rate     0x002f   200   200   051    Pre-fail  Always       -       0\n"
        "  5 Reallocated_Sector_Ct   0x0033   %3d   %3d   140    Pre-fail  Always       %s       %ld\n"
        "194 Temperature_Celsius     0x0022   %3ld   %3ld   000    Old_age   Always       -       %ld\n"
        "197 Current_Pending_Sector  0x0032   200   200   000    Old_age   Always       -       %ld\n",
        failing ? "FAILED!" : "PASSED", failing ? 100 : 200, failing ? 100 : 200, failing ? "FAILING_NOW" : "-",
        bay_get(bay, "media_errors", 0), temp, temp, temp, bay_get(bay, "other_errors", 0));
    return n < size ? n : size - 1;
}
