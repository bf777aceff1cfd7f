#!/usr/bin/env bash
# Starts RALLETO under Mono with its stand-ins: builds it (incrementally), puts the device emulator
# (stubs/NwtEmulator.cs) on a pseudo-terminal linked as /dev/ttyUSB-nwt (or $NWT_PORT), runs the
# program on $DISPLAY, or under xvfb-run where there is none, and stops the emulator when the
# program exits. Arguments go to the emulator: [firmware-version [variant]], default 120 7.
set -eu
cd "$(dirname "$0")"
out="$PWD/src/bin/Debug/net48"
port="${NWT_PORT:-/dev/ttyUSB-nwt}"

dotnet build --nologo -v q src/RALLETO.csproj

socat PTY,link="$port",raw,echo=0 EXEC:"mono $out/NwtEmulator.exe${*:+ $*}" &
emulator=$!
trap 'kill $emulator 2>/dev/null || true' EXIT
for i in $(seq 100); do [ -e "$port" ] && break; sleep 0.1; done

cd "$out"
if [ -n "${DISPLAY:-}" ]; then
  mono RALLETO.exe
else
  xvfb-run -a mono RALLETO.exe
fi
