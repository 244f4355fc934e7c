#!/usr/bin/env bash
# Starts the stand-in game server, then the game (the Launcher), which reads commands from standard
# input: ./play.sh < commands.txt
cd "$(dirname "$0")"
dotnet build Game.sln -nologo -v q >/dev/null || exit 1
export GAME_SERVER=${GAME_SERVER:-http://127.0.0.1:8642}
dotnet stubs/Server/bin/Debug/net10.0/Server.dll >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet Launcher/bin/Debug/net10.0/Launcher.dll
