/* Stand-in for VdsUtil.dll GetVdsStatus, the vendor's helper that asks Windows' Virtual Disk Service for the
 * software RAID volumes (010 ZenriTec SoftRaidStatusChecker). The volumes are those of the simulated device
 * ($SystemDrive/device/state.txt, see device_state.h): volN.disks (member bays), volN.letter, volN.boot,
 * volN.rebuild. A volume rebuilds (status 2) while volN.rebuild is 1, is degraded (1) while one of its member bays
 * holds no disk or a disk that is off, else is normal (0); each such member sets bit (bay - 1) of the failed-disk
 * mask. Returns TRUE (1) with *count set to the volumes written (at most the *count given); FALSE without a device. */
#include "device_state.h"

typedef struct {                /* VOLUME_STATUS as the caller lays it out (Pack 8) */
    unsigned int volumeNo;
    unsigned int status;
    unsigned int isBootVolume;
    unsigned int reserved;
    char driveLetter[8];
} volume_status;

enum { SRS_NORMAL = 0, SRS_DEGRADE = 1, SRS_REBUILDING = 2, VOLUMES_MAX = 32 };

int GetVdsStatus(volume_status *volumes, unsigned int *count, unsigned int *errorDisk)
{
    char key[32], disks[256];
    unsigned int written = 0;
    int fd = dev_lock();
    if (fd < 0)
        return 0;
    close(fd);
    *errorDisk = 0;
    for (int n = 1; n <= VOLUMES_MAX && written < *count; n++) {
        snprintf(key, sizeof key, "vol%d.disks", n);
        dev_get_str(key, "", disks, sizeof disks);
        if (!disks[0])
            continue;
        volume_status *v = &volumes[written++];
        memset(v, 0, sizeof *v);
        v->volumeNo = (unsigned int)n;
        snprintf(key, sizeof key, "vol%d.boot", n);
        v->isBootVolume = dev_get(key, 0) == 1;
        snprintf(key, sizeof key, "vol%d.letter", n);
        dev_get_str(key, "", v->driveLetter, sizeof v->driveLetter);
        v->status = SRS_NORMAL;
        for (char *p = strtok(disks, " ,"); p; p = strtok(NULL, " ,")) {
            int bay = atoi(p);
            snprintf(key, sizeof key, "hdd%d.present", bay);
            long present = dev_get(key, 0);
            snprintf(key, sizeof key, "hdd%d.power", bay);
            if (bay > 0 && (present != 1 || dev_get(key, 0) != 1)) {
                v->status = SRS_DEGRADE;
                *errorDisk |= 1u << (bay - 1);
            }
        }
        snprintf(key, sizeof key, "vol%d.rebuild", n);
        if (dev_get(key, 0) == 1)
            v->status = SRS_REBUILDING;
    }
    *count = written;
    return 1;
}
