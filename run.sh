#!/usr/bin/env bash
# Starts one program of the suite against the stand-ins: ./run.sh <program> [args]
# Installs the suite's settings (stubs/StandIn install) into run/, serves the vendor's
# addresses on 127.0.0.1:8765 while the program, and an error report it opened, run; then stops
# that server.
set -e
cd "$(dirname "$0")"
program=${1:?usage: ./run.sh <program> [args]}
shift
[ -f "bin/$program.exe" ] && [ -f bin/StandIn.exe ] || dotnet build Suite.sln -nologo -v q
export MONO_IOMAP=all
# The forms look up the region of the current culture, which the invariant culture lacks.
unset LC_ALL
export LANG=en_US.UTF-8
port=8765
mkdir -p run
mono bin/StandIn.exe install $port run
mono bin/StandIn.exe serve $port run > run/server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
# A failing program opens the error report (Exceptoin) and exits: the server and the display
# stay until that report is closed as well.
start='mono "bin/$0.exe" "$@"; status=$?
while pgrep -f "$PWD/bin/Exceptoin.exe" > /dev/null; do sleep 1; done
exit $status'
if [ -z "$DISPLAY" ]; then
  xvfb-run -a bash -c "$start" "$program" "$@"
else
  bash -c "$start" "$program" "$@"
fi
