#!/usr/bin/env bash
# Builds everything and runs the tests: bash tests/run.sh
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build MapGeoref.slnx -c Release -nologo -v q || exit 1
# The tests write their own preferences file, in a folder of their own.
export XDG_DATA_HOME=$(mktemp -d)
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
cd tests/bin/Release/net48
MONO_IOMAP=all xvfb-run -a mono "$runner" MapGeoref.Tests.dll -noshadow -parallel none 2>&1 | tee /tmp/xunit.log
total=$(grep -o 'Total: [0-9]*' /tmp/xunit.log | tail -1 | grep -o '[0-9]*')
failed=$(grep -o 'Failed: [0-9]*' /tmp/xunit.log | tail -1 | grep -o '[0-9]*')
errors=$(grep -o 'Errors: [0-9]*' /tmp/xunit.log | tail -1 | grep -o '[0-9]*')
total=${total:-0}; failed=$(( ${failed:-1} + ${errors:-0} ))
echo "$(( total - failed )) passed, $failed failed"
[ "$total" -gt 0 ] && [ "$failed" -eq 0 ]
