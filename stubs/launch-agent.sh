#!/usr/bin/env bash
# Stand-in for the gateway program's identity on Windows. The agent takes the gateway as running when
# a process has the gateway's name and its executable's CompanyName is the maker's
# (StatusMonitor.CheckGatewayProccess); under Mono a process's executable is mono-sgen. So, in a
# private mount namespace, this starts the gateway stand-in (stubs/Gateway) under a copy of
# mono-sgen named as the gateway, bind-mounts the stand-in's own .exe over that copy, and then runs
# the agent (bin/) in the same namespace with the options given; Enter stops the agent, then the
# gateway stand-in stops too. Run as root, after building the solution.
#   stubs/launch-agent.sh [agent options] [-- gateway message files]
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
if [ "${LAUNCH_AGENT_INSIDE:-}" != 1 ]; then
    LAUNCH_AGENT_INSIDE=1 exec unshare --mount --propagation private "$0" "$@"
fi
export MONO_IOMAP=all
agent_args=(); files=()
while [ $# -gt 0 ]; do
    if [ "$1" = "--" ]; then shift; files=("$@"); break; fi
    agent_args+=("$1"); shift
done

name="UV Flatbed Controller Gateway"
gateway_dir="$root/stubs/Gateway/bin/Debug/net48"
work=$(mktemp -d)
cp /usr/bin/mono-sgen "$work/$name"
mkfifo "$work/stdin"
# The gateway stand-in keeps running until its stdin gets a line.
"$work/$name" "$gateway_dir/$name.exe" "${files[@]}" < "$work/stdin" > "$work/gateway.log" 2>&1 &
gateway=$!
exec 3> "$work/stdin"
until grep -q "Gateway running" "$work/gateway.log"; do
    kill -0 "$gateway" 2>/dev/null || { cat "$work/gateway.log"; exit 1; }
    sleep 0.2
done
cat "$work/gateway.log"
mount --bind "$gateway_dir/$name.exe" "$work/$name"

cd "$root/bin"
status=0
mono "DC Agent for SC-V7000.exe" "${agent_args[@]}" || status=$?
echo >&3
wait "$gateway" || true
umount "$work/$name"
rm -rf "$work"
exit $status
