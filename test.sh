#!/bin/bash
# Builds and runs the tests, under Xvfb, with the scanner stand-in's pty shim preloaded (stubs/scanner).
set -e
cd "$(dirname "$0")"
dotnet build tests/VALBERIO.Tests -nologo -v q
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$PWD/build/registry"
LD_PRELOAD="$PWD/build/Tests/bin/libptyfix.so" timeout 1800 xvfb-run -a dotnet test tests/VALBERIO.Tests --no-build "$@"
