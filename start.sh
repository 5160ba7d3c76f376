#!/usr/bin/env bash
# Starts aP Lite from the install folder build/ (run ./build.sh first), under Xvfb when there is no
# display, with the stand-in servers (stubs/ShareServers) on 127.0.0.1:8090 unless they already run;
# servers it starts stop when it ends.
# "./start.sh host [--version N] [file]" starts the example PowerPoint host with the add-in instead.
cd "$(dirname "$0")"
export MONO_IOMAP=all http_proxy=${http_proxy:-http://127.0.0.1:8090}
if ! (exec 3<>/dev/tcp/127.0.0.1/8090) 2>/dev/null; then
    /usr/bin/python3 stubs/ShareServers/share_servers.py --port 8090 --ftp-port 2121 &
    sleep 1
fi
run="mono build/aPLite.exe"
# The host runs in the caller's folder, so a relative file name still names the presentation.
if [ "$1" = host ]; then shift; run="mono $PWD/build/PowerPointHost.exe"; cd "$OLDPWD"; else set --; fi
if [ -z "$DISPLAY" ]; then xvfb-run -a -s "-screen 0 1280x1024x24" $run "$@"; else $run "$@"; fi
