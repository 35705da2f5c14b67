#!/usr/bin/env bash
# Builds stubs/ServiceStandIn and starts it in the background on 127.0.0.1: the CrewDDS relay (TCP
# 1118), the CrewNotification server (TCP 5182) and the HTTP stand-ins (5180: FCM/GCM, Mailplug,
# Flow, TORLAVEL, OpenAI, /echo). Does nothing when those ports already answer, so it is safe to run
# twice. What the stand-ins receive: GET http://127.0.0.1:5180/_received, or bin/run/received.log.
set -euo pipefail
project="$(cd "$(dirname "$0")" && pwd)/ServiceStandIn"
out="$project/bin/run"
ports="5180 1118 5182"

answering() {
    for port in $ports; do
        (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null || return 1
    done
}

if answering; then
    echo "Stand-ins already answer on 127.0.0.1 ($ports)"
    exit 0
fi
dotnet build "$project/ServiceStandIn.csproj" -c Release -o "$out" -nologo -v q -clp:ErrorsOnly
cd "$out"
nohup dotnet ServiceStandIn.dll </dev/null >"$out/standin.out" 2>&1 &
echo $! >"$out/standin.pid"
for _ in $(seq 1 60); do
    if answering; then
        echo "Stand-ins ready on 127.0.0.1 ($ports)"
        exit 0
    fi
    sleep 0.5
done
echo "Stand-ins did not start; see $out/standin.out" >&2
exit 1
