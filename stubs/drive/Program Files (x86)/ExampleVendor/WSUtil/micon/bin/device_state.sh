# Sourced by the device stand-ins of this folder (miconapl.exe, MegaCli.exe, BiosGetHWM.exe; not a command of its own): the simulated
# device's state file ($SystemDrive/device/state.txt, format at its top) its reading and its locked rewrite.
state="${SystemDrive:-.}/device/state.txt"

get() { sed -n "s/^$1=//p" "$state" | head -n 1; }  # get <key>: its value

set_keys() {  # set_keys key=value... : one locked rewrite of the state file
    exec 9<>"$state" && flock 9 || return 1
    awk -v sets="$(printf '%s\n' "$@")" '
        BEGIN { n = split(sets, kv, "\n"); for (i = 1; i <= n; i++) if (kv[i] != "") { k = substr(kv[i], 1, index(kv[i], "=") - 1); val[k] = kv[i]; order[++m] = k } }
        { k = substr($0, 1, index($0, "=") - 1) } index($0, "=") && (k in val) { print val[k]; done[k] = 1; next } { print }
        END { for (i = 1; i <= m; i++) if (!(order[i] in done)) print val[order[i]] }' "$state" > "$state.new" &&
        cat "$state.new" > "$state" && rm -f "$state.new"
    exec 9>&-
}
