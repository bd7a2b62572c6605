#!/usr/bin/env bash
# Stand-in for the host: the flight simulator with the aircraft add-on installed, which this
# machine doesn't have. Lays out a plain FS9 install and a plain FSX install under the folder it
# is given (each only when missing) and registers both roots in Mono's registry, where
# MainForm.DetectSimulators looks for them.
# Usage: stubs/sim-install.sh FOLDER
set -eu
root=$(mkdir -p "$1" && cd "$1" && pwd)
packages="QW_Dispatch_RJ70 QW_Dispatch_RJ85 QW_Dispatch_RJ100 QW_Dispatch_146-100QT-200-85 QW_Dispatch_146-200QT-300 QW_Dispatch_146-300QT"

# install SIM AIRCRAFT_FOLDER FUEL PAX CARGO BAGS OEW MZFW THRUST
install() {
    local sim=$1 dir=$2
    [ -d "$dir" ] && return
    for p in $packages; do
        mkdir -p "$dir/$p"
        printf '[fltsim.0]\r\ntitle=FSLABS %s %s House\r\nsim=BAe146\r\nmodel=\r\ntexture=House\r\nui_variation=House\r\natc_id=G-FSLB\r\natc_airline=FSLABS\r\n\r\n[fltsim.1]\r\ntitle=%s Demo Air %s\r\nsim=BAe146\r\nmodel=\r\ntexture=DemoAir\r\nui_variation=Demo Air\r\natc_id=G-DEMO\r\natc_airline=DEMO\r\n' \
            "$sim" "$p" "$sim" "$p" > "$dir/$p/aircraft.cfg"
        printf '[FUEL]\r\nCASIM_def=%s,0,8306,0,4537,750,0\r\nSASIM_def=%s,0,0\r\nYASIM_def=%s,0,0\r\nHOLD_def=%s,0,0\r\n\r\n[WEIGHTS]\r\nOEW=%s\r\nMZFW=%s\r\n' \
            "$3" "$4" "$5" "$6" "$7" "$8" > "$dir/$p/data.ini"
        printf '[CASIM]\r\nXENGAZIMUTH_PRESENT=%s\r\n' "$9" > "$dir/$p/scasim.cfg"
    done
}

# register REGISTRY_KEY_FOLDER VALUE_NAME ROOT
register() {
    mkdir -p "$1"
    printf '<values><value name="%s" type="string">%s/</value></values>\n' "$2" "$3" > "$1/values.xml"
}

install FS9 "$root/FS9/SimObjects/Airplanes/FStoDes_BAE_146-300" 1680 8400 1200 900 16317 31000 TRUE
install FSX "$root/FSX/SimObjects/Airplanes/FStoDes_BAE_146-300/SimObjects" 1050 10500 2000 1500 17000 37000 FALSE
register "/etc/mono/registry/LocalMachine/software/aerosoft/fslabs/airbus_systems/bae_146_ai" sim_folder_path "$root/FS9"
register "$HOME/.mono/registry/CurrentUser/software/fslabs/airbus_systems/bae_146" SimPath "$root/FSX"
