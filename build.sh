#!/usr/bin/env bash
# Builds aP Lite, the add-in, the stand-ins and the tests into build/ (the install folder).
# "./build.sh test" then runs the tests under Xvfb and ends with "N passed, N failed".
set -e
cd "$(dirname "$0")"
missing=""
command -v mono >/dev/null || missing="$missing mono-devel libmono-system-windows-forms4.0-cil libmono-system-web-services4.0-cil"
command -v xvfb-run >/dev/null || missing="$missing xvfb xauth"
command -v gcc >/dev/null || missing="$missing gcc"
[ -f /usr/include/X11/Xlib.h ] || missing="$missing libx11-dev"
/usr/bin/python3 -c "import pyftpdlib" 2>/dev/null || missing="$missing python3-pyftpdlib"
if [ -n "$missing" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
fi
dotnet build aPLite.slnx -nologo -v q
[ "$1" = test ] || exit 0

runner="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
set +e
# Mono 6.8's native libraries (libgdiplus, X11) now and then crash the runner before it can report,
# or leave it hanging in its crash dump: then, and only then, the tests run once more.
for attempt in 1 2; do
    log=$(mktemp)
    HOME=$(mktemp -d) MONO_IOMAP=all http_proxy=http://127.0.0.1:8090 \
        xvfb-run -a -s "-screen 0 1280x1024x24" timeout -s KILL 300 mono "$runner" build/aPLite.Tests.dll -parallel none -noshadow > "$log" 2>&1 < /dev/null
    cat "$log"
    grep -aqE "Total: [0-9]+" "$log" && break
    echo "The test runner ended without its summary (a native crash); running the tests again."
done
summary=$(grep -aE "Total: [0-9]+" "$log" | tail -1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$total" ] || { total=0; errors=1; failed=0; skipped=0; }
echo "$((total - failed - skipped - errors)) passed, $((failed + errors)) failed"
[ "$((failed + errors))" = 0 ]
