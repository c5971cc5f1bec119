#!/usr/bin/env bash
# ./build.sh        builds the whole solution
# ./build.sh test   builds it and runs the tests under Mono (needs a display: xvfb-run -a ./build.sh test)
# ./build.sh run [mailbox.txt]   builds it and starts the host program with the add-in loaded
set -eo pipefail
cd "$(dirname "$0")"
dotnet build SmartContacts.sln -nologo -v:q -clp:NoSummary
case "$1" in
  test)
    runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
    out=tests/SmartContacts.Tests/bin/Debug
    # Each run gets its own home, so the registry and application-data folder are not shared.
    home=$(mktemp -d)
    set +e
    HOME=$home XDG_CONFIG_HOME=$home/.config timeout 1200 mono "$runner" "$out/SmartContacts.Tests.dll" -parallel none -noappdomain -xml "$home/results.xml"
    rc=$?
    set -e
    total=$(grep -o 'total="[0-9]*"' "$home/results.xml" | head -1 | grep -o '[0-9]*')
    failed=$(grep -o 'failed="[0-9]*"' "$home/results.xml" | head -1 | grep -o '[0-9]*')
    echo "$((total - failed)) passed, $failed failed"
    exit $rc ;;
  run)
    shift
    exec mono example/OutlookHost/bin/Debug/OutlookHost.exe "$@" ;;
esac
