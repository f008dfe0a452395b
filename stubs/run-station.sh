#!/usr/bin/env bash
# Stand-in start script: builds, lays out the setup-server stand-in's files and an installed
# station under out/, starts the stand-in in the background and runs station.exe under xvfb-run
# with the arguments given, then waits until the station processes it relaunched have ended.
# APPDATA and the desktop folder of the links are under out/ too.
set -e
cd "$(dirname "$0")/.."
if [ -z "$DISPLAY" ]; then exec xvfb-run -a bash stubs/run-station.sh "$@"; fi
dotnet build Backend.sln -v q -nologo >/dev/null
OUT=$PWD/out; BIN=bin/Debug/net48
mkdir -p "$OUT/files/setup" "$OUT/station/config" "$OUT/appdata" "$OUT/home/Desktop"
cp -r station/$BIN/. "$OUT/files/setup/"
cp -r stubs/SetupServer/files/station "$OUT/files/"
cp stubs/ezvit/$BIN/ezvit.exe "$OUT/files/station/"
[ -f "$OUT/station/station.exe" ] || cp -r station/$BIN/. "$OUT/station/"
cp stubs/SetupServer/files/station/config/global_client.config "$OUT/station/config/"
export MONO_IOMAP=all APPDATA="$OUT/appdata" HOME="$OUT/home"
mono stubs/SetupServer/$BIN/SetupServer.exe 9996 "$OUT/files" & SERVER=$!
trap 'kill $SERVER' EXIT
sleep 2
cd "$OUT/station"; RC=0; mono station.exe "$@" || RC=$?
while pgrep -f 'mono.*station\.exe' >/dev/null; do sleep 1; done
echo "station.exe exited with $RC"
