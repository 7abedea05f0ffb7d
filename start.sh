#!/usr/bin/env bash
# Builds everything and starts the dyno host example with the Scan Tool plug-in, the ECU stand-in
# answering on /dev/ttyUSB0. Arguments go to the stand-in (default: an ELM327 with a running car):
#   ./start.sh qd3 rpm=3000 map=2.5 tps=40 speed=90 codes=1,7
set -euo pipefail
cd "$(dirname "$0")"
. ./prepare.sh
dotnet build ScanTool.sln
args="${*:-elm327 version=1.5 rpm=1726 map=100 tps=50 speed=88 ect=90 iat=30 o2=0.45 timing=10 load=40 stft=0 volts=12.6 fuelstatus=02 o2sensors=03 obd=01 codes=P0133,P0420}"
socat pty,link=/dev/ttyUSB0,raw,echo=0 "exec:mono $PWD/stubs/EcuSimulator/bin/Debug/net48/EcuSimulator.exe ${args//,/\\,}" &
trap 'kill $! 2>/dev/null' EXIT
run=(env LD_PRELOAD="$PWD/stubs/ptyshim/libptyshim.so" MONO_IOMAP=all mono stubs/DynoHost/bin/Debug/net48/DynoHost.exe)
if [ -n "${DISPLAY:-}" ]; then "${run[@]}"; else xvfb-run -a "${run[@]}"; fi
