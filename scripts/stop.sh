#!/usr/bin/env bash
# Stops what scripts/start.sh started.
cd "$(dirname "$0")/.."
RUN=${PDA_RUN:-$PWD/.run}
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null
for f in "$RUN"/*.pid; do
  [ -f "$f" ] || continue
  kill -- -"$(cat "$f")" 2>/dev/null || kill "$(cat "$f")" 2>/dev/null
  rm -f "$f"
done
sleep 0.5
exit 0
