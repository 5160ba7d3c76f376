#!/usr/bin/env bash
# Starts aP Lite from the install folder build/ (run ./build.sh first), under Xvfb when there is no display.
cd "$(dirname "$0")"
export MONO_IOMAP=all http_proxy=http://127.0.0.1:8090
run="mono build/aPLite.exe"
if [ -z "$DISPLAY" ]; then exec xvfb-run -a -s "-screen 0 1280x1024x24" $run; else exec $run; fi
