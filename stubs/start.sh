#!/usr/bin/env bash
# Starts the program on this machine: the stand-in server in the background, then the app's head,
# which shows the screen on standard output and reads touch commands from standard input.
set -euo pipefail
cd "$(dirname "$0")/.."
bash stubs/Server/setup.sh >&2
dotnet build -v q -nologo stubs/Server >&2
dotnet build -v q -nologo 003_AppElleVel/Host >&2
# The server keeps its data beside the phone's storage, so both carry over to the next run.
export STUB_DATA="${STUB_DATA:-${ELLEVEL_HOME:-${XDG_DATA_HOME:-$HOME/.local/share}/ElleVel}/server.json}"
mkdir -p "$(dirname "$STUB_DATA")"
log=$(mktemp)
dotnet stubs/Server/bin/Debug/net10.0/Server.dll > "$log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null; rm -f "$log"' EXIT
until grep -q listening "$log"; do
  kill -0 $server || { cat "$log" >&2; exit 1; }
  sleep 0.2
done
dotnet 003_AppElleVel/Host/bin/Debug/net10.0/App_ElleVel.Host.dll
