#!/usr/bin/env bash
# Starts the program as a phone would, against the API server stand-in: builds both, starts the server in the
# background, waits for it, runs the host (the device) on this terminal and stops the server when the host ends.
# Settings: JALNETIA_API_URL (default http://127.0.0.1:5077), JALNETIA_HOST_DATA (the server's data file and the
# device's storage; default ~/.local/share/JalneTia.Host).
set -e
cd "$(dirname "$0")/../.."
URL="${JALNETIA_API_URL:-http://127.0.0.1:5077}"
DATA="${JALNETIA_HOST_DATA:-$HOME/.local/share/JalneTia.Host}"
BIN="${TMPDIR:-/tmp}/jalnetia-start"
mkdir -p "$DATA"

mkdir -p "$BIN"
for p in server:stubs/ApiServer/ApiServer.csproj host:stubs/Host/Host.csproj; do
    dotnet build "${p#*:}" -nologo -v q -o "$BIN/${p%%:*}" >"$BIN/build.log" 2>&1 || { cat "$BIN/build.log" >&2; exit 1; }
done

dotnet "$BIN/server/ApiServer.dll" --urls "$URL" --DataFile "$DATA/api-server.json" >"$DATA/api-server.log" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null || true' EXIT

HOSTPORT="${URL#*://}"; HOSTPORT="${HOSTPORT%%/*}"
for _ in $(seq 1 150); do
    (exec 3<>"/dev/tcp/${HOSTPORT%:*}/${HOSTPORT##*:}") 2>/dev/null && break
    kill -0 $SERVER 2>/dev/null || { cat "$DATA/api-server.log" >&2; exit 1; }
    sleep 0.2
done

dotnet "$BIN/host/JalneTia.Host.dll" --api-url "$URL" --data-dir "$DATA" "$@"
