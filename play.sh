#!/usr/bin/env bash
# Starts the game server stand-in (unless one already answers on GAME_SERVER) and the game, which
# reads input commands from stdin. GAME_DATA picks the player's folder (default ./data).
set -euo pipefail
cd "$(dirname "$0")"
export GAME_SERVER="${GAME_SERVER:-http://127.0.0.1:8080}"
port="${GAME_SERVER##*:}"
dotnet build -v q -nologo Program.sln >&2
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
	dotnet stubs/Server/bin/Debug/net10.0/Server.dll --port "$port" >&2 &
	server=$!
	trap 'kill $server 2>/dev/null' EXIT
	for i in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
fi
dotnet src/bin/Debug/net10.0/Program.dll
