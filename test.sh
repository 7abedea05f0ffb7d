#!/usr/bin/env bash
# Installs what a new machine lacks (Debian packages), builds everything and runs the tests under
# Xvfb. Run as root (or with sudo at hand): the tests make their serial links under /dev.
set -euo pipefail
cd "$(dirname "$0")"
. ./prepare.sh
dotnet build ScanTool.sln
LD_PRELOAD="$PWD/stubs/ptyshim/libptyshim.so" MONO_IOMAP=all xvfb-run -a dotnet test tests/ScanTool.Tests --no-build
