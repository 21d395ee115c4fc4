#!/usr/bin/env bash
# Builds the plug-in, the stand-ins, the host example and the tests, then runs the tests under Mono:
# first those that need the data service to be down, then, with the service replacement started on a
# fresh copy of its seed, the rest. Ends with the plain line "N passed, N failed".
set -u
cd "$(dirname "$0")"
dotnet build Alpha_Build.slnx -nologo -v q -clp:ErrorsOnly || exit 1

export MONO_IOMAP=all
export XDG_DATA_HOME=$(mktemp -d)
out=test-results; rm -rf $out; mkdir -p $out
xunit="mono $HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe tests/Alpha_Build.Tests/bin/Debug/net48/Alpha_Build.Tests.dll -noappdomain -parallel none -nocolor"

xvfb-run -a $xunit -trait "Service=Down" -xml $out/down.xml; rc1=$?

mono stubs/AlphaServer/bin/Debug/net48/AlphaServer.exe "$XDG_DATA_HOME/service-data.json" > $out/service.log 2>&1 &
service=$!
for i in $(seq 50); do curl -s -o /dev/null http://localhost:3000/init && break; sleep 0.2; done
xvfb-run -a $xunit -notrait "Service=Down" -xml $out/up.xml; rc2=$?
kill $service

python3 - $out/down.xml $out/up.xml <<'PY'
import sys, xml.etree.ElementTree as ET
p = f = 0
for x in sys.argv[1:]:
    try:
        for a in ET.parse(x).getroot().iter("assembly"):
            p += int(a.get("passed", 0)); f += int(a.get("failed", 0)) + int(a.get("errors", 0) or 0)
    except (OSError, ET.ParseError):
        f += 1
print(f"{p} passed, {f} failed")
PY
[ $rc1 -eq 0 ] && [ $rc2 -eq 0 ]
