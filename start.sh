#!/usr/bin/env bash
# Starts the ads-server stand-in, then the game (host/) through it as its HTTP proxy; stops the stand-in
# when the game ends. Commands are read from standard input: PORT=8765 bash start.sh < play.txt
set -e
cd "$(dirname "$0")"
port=${PORT:-8765}
dotnet build host/host.csproj -v q -nologo >/dev/null
dotnet build stubs/AdsServer/AdsServer.csproj -v q -nologo >/dev/null
dotnet stubs/AdsServer/bin/Debug/net10.0/AdsServer.dll "$port" &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
http_proxy=http://127.0.0.1:$port dotnet host/bin/Debug/net10.0/host.dll
