#!/bin/bash
# Builds and starts the dashboard (on Mono; under Xvfb when there is no display).
# The exe sits in build/VALBERIO/bin/: its data folder is build/VALBERIOData/, its licences build/VALBERIOLic/.
set -e
cd "$(dirname "$0")"
dotnet build VALBERIO.csproj -nologo -v q
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$PWD/build/registry"
export PATH="$PWD/stubs/bin:$PATH"
cd build/VALBERIO/bin
export LD_PRELOAD="$PWD/libptyfix.so"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a mono VALBERIO.exe "$@"
fi
exec mono VALBERIO.exe "$@"
