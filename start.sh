#!/usr/bin/env bash
# Builds and starts the program with the device stand-in of stubs/ beside it on COM7 (PORT=n for
# another). Arguments go to the stand-in, e.g. --name "My board" --out firmware.bin.
set -e
cd "$(dirname "$0")"
dotnet build -v q src/SoftwareUpdater.csproj
dotnet build -v q stubs/DeviceStandIn.csproj
gcc -shared -fPIC -O2 -o stubs/ptyfix.so stubs/ptyfix.c -ldl
port=${PORT:-7}
# The stand-in serves until its standard input, fd 3 here, is closed.
exec 3> >(exec mono stubs/bin/Debug/net48/DeviceStandIn.exe --port "$port" "$@")
standIn=$!
for i in $(seq 50); do [ -e "COM$port" ] && break; sleep 0.1; done
LD_PRELOAD="$PWD/stubs/ptyfix.so" mono src/bin/Debug/net48/SoftwareUpdater.exe
exec 3>&-
wait "$standIn"
