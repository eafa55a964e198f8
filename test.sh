#!/usr/bin/env bash
# Builds Suite.sln and runs the xunit tests under Mono (xvfb-run gives Windows Forms a display).
set -e
cd "$(dirname "$0")"
dotnet build Suite.sln -nologo -v q
export MONO_IOMAP=all
# The forms look up the region of the current culture, which the invariant culture lacks.
unset LC_ALL
export LANG=en_US.UTF-8
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48)
log=$(mktemp)
xvfb-run -a mono "$runner/xunit.console.exe" bin/Tests.dll -parallel none "$@" | tee "$log"
status=${PIPESTATUS[0]}
# The plain closing line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  while read -r total errors failed skipped; do echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; done
rm -f "$log"
exit "$status"
