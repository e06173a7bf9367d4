#!/usr/bin/env bash
# Starts the game: the broker, the game server stand-in in the background, then the game's host in
# the foreground, reading the player's commands from standard input.
set -e
cd "$(dirname "$0")"
stubs/broker.sh </dev/null
export AMQP_HOST=localhost
dotnet build Host </dev/null >/dev/null
dotnet build stubs/GameServer </dev/null >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll </dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
sleep 2
dotnet Host/bin/Debug/net10.0/Host.dll
