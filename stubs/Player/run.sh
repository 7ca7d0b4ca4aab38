#!/usr/bin/env bash
# Starts the server stand-in, runs the Player on a host script (default stubs/Player/start.txt), stops the server.
# SERVER_PORT (8765), NO_SERVER=1 (play with the servers down), UNITY_PERSISTENT_DATA_PATH (./PlayerData).
root=$(cd "$(dirname "$0")/../.." && pwd)
script=$(realpath "${1:-$root/stubs/Player/start.txt}")
export UNITY_PERSISTENT_DATA_PATH=$(realpath -m "${UNITY_PERSISTENT_DATA_PATH:-$root/PlayerData}")
export http_proxy=http://127.0.0.1:${SERVER_PORT:-8765}
cd "$root"
if [ -z "$NO_SERVER" ]; then
    python3 stubs/Server/server.py --port "${SERVER_PORT:-8765}" 2>/dev/null &
    trap "kill $!" EXIT
fi
dotnet run --project stubs/Player -- "$script"
