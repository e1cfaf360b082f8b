#!/usr/bin/env bash
# Starts the backend stand-in on 127.0.0.1:5080 and the Android host stand-in pointed at it
# through DORDEZO_API_BASE_URI; the host reads commands from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build DordeZo.sln -v q -nologo -clp:ErrorsOnly
dotnet stubs/ApiServer/bin/Debug/net10.0/ApiServer.dll --urls http://127.0.0.1:5080 &
trap 'kill $!' EXIT
until (echo > /dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.2; done
DORDEZO_API_BASE_URI=http://127.0.0.1:5080/ dotnet stubs/AndroidHost/bin/Debug/net10.0/AndroidHost.dll
