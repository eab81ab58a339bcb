#!/usr/bin/env bash
# Builds the plug-in, the stand-ins, the example host and the tests:   bash build.sh
# ... and runs the tests under Mono and Xvfb:                          bash build.sh test
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/QuasaLor.Tests.csproj -nologo -v q
dotnet build example/Example.csproj -nologo -v q
if [ "${1:-}" = test ]; then
    runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)
    export MONO_IOMAP=all
    set +e
    timeout 1200 xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/Debug/net48/QuasaLor.Tests.dll -noappdomain -parallel none | tee /tmp/quasalor-tests.log
    status=${PIPESTATUS[0]}
    set -e
    # The plain closing line: N passed, N failed.
    sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/quasalor-tests.log |
        awk '{ print "xunit: " ($1 - $2 - $3 - $4) " passed, " ($2 + $3) " failed" }'
    exit "$status"
fi
