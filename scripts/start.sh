#!/usr/bin/env bash
# Builds everything, lays out the folders the code expects (.run/root/bin/PDAServer.exe, .run/root/ini,
# the site in .run/root/site), starts the stand-ins in stubs/ and serves PDAService.asmx on
# http://127.0.0.1:${PDA_HTTP_PORT:-8088} through mono-fastcgi-server4 and nginx. Stop with scripts/stop.sh.
# PDA_RUN (the run folder) and the PDA_*_PORT variables let several instances run side by side.
set -euo pipefail
cd "$(dirname "$0")/.."
RUN=${PDA_RUN:-$PWD/.run}
ROOT=$RUN/root SITE=$RUN/root/site
HTTP_PORT=${PDA_HTTP_PORT:-8088} SQL_PORT=${PDA_SQL_PORT:-14330} GUANYI_PORT=${PDA_GUANYI_PORT:-8089} FCGI_PORT=${PDA_FCGI_PORT:-9000}
export MONO_IOMAP=all PDA_SQL_PORT=$SQL_PORT

bash scripts/stop.sh
bash scripts/registry.sh
[ -n "${PDA_NO_BUILD:-}" ] || dotnet build PDA.slnx -nologo -v q -clp:ErrorsOnly
mkdir -p "$ROOT/bin" "$ROOT/ini" "$SITE/bin" "$RUN/log" "$RUN/nginx-tmp"
cp PDAServer/bin/Debug/net48/PDAServer.exe "$ROOT/bin/"
cp PDAWebService/bin/Debug/net48/*.dll PDAWebService/bin/Debug/net48/*.exe "$SITE/bin/"
cp PDAWebService/PDAService.asmx PDAWebService/web.config "$SITE/" 2>/dev/null || true

wait_port() { for _ in $(seq 1 150); do (echo >"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0; sleep 0.2; done; echo "port $1 did not open" >&2; return 1; }
start() { # name, command...: runs in the background, logs to .run/log/name.log, pid in .run/name.pid
  local name=$1; shift
  setsid "$@" >"$RUN/log/$name.log" 2>&1 </dev/null & echo $! >"$RUN/$name.pid"
}

if [ -f stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll ]; then
  start sqlserver dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll --reset --port "$SQL_PORT" --data-dir "$RUN/sqlserver"
  wait_port "$SQL_PORT"
fi
if [ -f stubs/Guanyi/bin/Debug/net10.0/GuanyiStandIn.dll ]; then
  start guanyi dotnet stubs/Guanyi/bin/Debug/net10.0/GuanyiStandIn.dll --port "$GUANYI_PORT"
  wait_port "$GUANYI_PORT"
fi
(cd "$ROOT/bin" && mono PDAServer.exe "127.0.0.1,$SQL_PORT" sa 'PdaSa#2026' >/dev/null)

if [ -f "$SITE/bin/PDAWebService.dll" ] && [ -f "$SITE/PDAService.asmx" ]; then
  start fastcgi env http_proxy="http://127.0.0.1:$GUANYI_PORT" PDA_OUTBOX="$RUN/outbox" \
    fastcgi-mono-server4 /applications=/:"$SITE/" /socket=tcp:127.0.0.1:$FCGI_PORT
  sed -e "s#@RUN@#$RUN#g" -e "s#@SITE@#$SITE#g" -e "s#@PORT@#$HTTP_PORT#g" -e "s#@FCGI@#$FCGI_PORT#g" scripts/nginx.conf >"$RUN/nginx.conf"
  nginx -c "$RUN/nginx.conf"
  wait_port "$HTTP_PORT"
  # the first request compiles the site; wait for it
  for _ in $(seq 1 60); do
    curl -sf -d result=1 "http://127.0.0.1:$HTTP_PORT/PDAService.asmx/ConnectTest" >/dev/null && break; sleep 1
  done
  echo "PDAService: http://127.0.0.1:$HTTP_PORT/PDAService.asmx"
fi
