#!/usr/bin/env bash
# Builds everything, then runs the tests inside a loopback-only network namespace (unshare, so it needs root),
# where the hosts file names every address of 127.0.0.0/24: Mono's Ping turns an address back into a name.
set -euo pipefail
cd "$(dirname "$0")"
if [ "$(id -u)" != 0 ]; then echo "test.sh needs root (unshare --net --mount)" >&2; exit 1; fi
dotnet build Plugin.slnx
unshare --net --mount bash -euo pipefail -c '
  ip link set lo up
  hosts=$(mktemp)
  { echo "127.0.0.1 localhost $(hostname)"; for i in $(seq 0 255); do echo "127.0.0.$i host-127-0-0-$i"; done; } > "$hosts"
  mount --bind "$hosts" /etc/hosts
  dotnet test Plugin.slnx --no-build --logger "console;verbosity=normal"'
