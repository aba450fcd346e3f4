#!/usr/bin/env bash
# Starts the stand-in servers (asset and game), then the game. The game reads typed commands on
# standard input: tap <path>, hold <path> <seconds>, type <path> <text>, drag <path> <path>...,
# key <KeyCode>, wait <seconds>, screen, pause, resume, quit.
set -e
cd "$(dirname "$0")"
dotnet build Game.sln --nologo -v q >/dev/null
ASSET_PORT=${ASSET_PORT:-7000}
export ASSET_PORT
dotnet stubs/Server/bin/Debug/net10.0/Server.dll >run-server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 1 100); do
    (exec 3<>/dev/tcp/127.0.0.1/$ASSET_PORT) 2>/dev/null && break
    sleep 0.1
done
export http_proxy=http://127.0.0.1:$ASSET_PORT
dotnet host/bin/Debug/net10.0/Host.dll
