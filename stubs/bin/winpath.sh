# Sourced by the stand-ins stubs/bin/cmd, bcdedit and robocopy (not a command of its own).
# winpath <path>: the folder a Windows path stands for. A path "X:\..." is the drive letter's folder: the system
# drive's is %SystemDrive%, an EFI partition's (hddN.efi=X in the device state) $SystemDrive/device/efi/hddN.
winpath() {
    local p="${1//\\//}" l b dev="${SystemDrive:-.}/device"
    if [[ "$p" =~ ^([A-Za-z]):(.*)$ ]]; then
        l="${BASH_REMATCH[1]^^}"; p="${BASH_REMATCH[2]}"
        b="$(sed -n "s/^hdd\([0-9]*\)\.efi=$l\$/\1/p" "$dev/state.txt" 2>/dev/null | head -n 1)"
        if [ -n "$b" ]; then p="$dev/efi/hdd$b$p"; else p="$SystemDrive$p"; fi
    fi
    echo "$p"
}
