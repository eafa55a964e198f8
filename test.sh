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
xvfb-run -a mono "$runner/xunit.console.exe" bin/Tests.dll -parallel none "$@"
