#!/usr/bin/env bash
# Builds the program, the device stand-in and the tests, and runs the tests under Xvfb.
set -e
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o stubs/ptyfix.so stubs/ptyfix.c -ldl
export LD_PRELOAD="$PWD/stubs/ptyfix.so"
xvfb-run -a dotnet test tests "$@"
