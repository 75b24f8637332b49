#!/usr/bin/env bash
# Installs, starts, stops and tests the service on this machine.
#   bash run.sh install   apt packages (Mono, its FastCGI host, nginx, MariaDB)
#   bash run.sh start     build src/, start MariaDB + the SQL Server stand-in (stubs/db-start.sh,
#                         which loads db/*.sql), the push stand-in, mono-fastcgi-server4 and nginx;
#                         the service answers at http://127.0.0.1:8080/AppServices.svc/
#   bash run.sh test      start, then run the tests in tests/ against the running service
#   bash run.sh stop      stop everything that start started
set -euo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
RUN="$ROOT/.run"
export MONO_IOMAP=all
cd "$ROOT"  # the host resolves relative paths of Web.config (pagesfile) from here

alive() { [ -f "$1" ] && kill -0 "$(cat "$1")" 2>/dev/null; }
stop_pid() { if alive "$1"; then kill "$(cat "$1")" || true; sleep 1; fi; rm -f "$1"; }

install() {
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx mariadb-server
}

stop() {
  if [ -f "$RUN/nginx/nginx.pid" ]; then nginx -p "$RUN/nginx/" -c "$ROOT/host/nginx.conf" -s stop || true; fi
  stop_pid "$RUN/fastcgi.pid"
  stop_pid "$RUN/push.pid"
  bash "$ROOT/stubs/db-start.sh" stop
}

start() {
  mkdir -p "$RUN/nginx" /tmp/appservices/files
  dotnet build "$ROOT/src/AppServices.csproj" -c Release -nologo -v q
  bash "$ROOT/stubs/db-start.sh"
  if ! alive "$RUN/push.pid"; then
    dotnet build "$ROOT/stubs/PushStandIn" -c Release -nologo -v q
    PUSH_LOG="$RUN/pushes.jsonl" nohup dotnet "$ROOT/stubs/PushStandIn/bin/Release/net10.0/PushStandIn.dll" > "$RUN/push.log" 2>&1 &
    echo $! > "$RUN/push.pid"
  fi
  # The host loads bin/ at start, so it restarts after every build.
  stop_pid "$RUN/fastcgi.pid"
  nohup fastcgi-mono-server4 /applications=/:"$ROOT/web/" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
  echo $! > "$RUN/fastcgi.pid"
  if [ -f "$RUN/nginx/nginx.pid" ] && alive "$RUN/nginx/nginx.pid"; then
    nginx -p "$RUN/nginx/" -c "$ROOT/host/nginx.conf" -s reload
  else
    nginx -p "$RUN/nginx/" -c "$ROOT/host/nginx.conf"
  fi
  for _ in $(seq 1 120); do
    if [ "$(curl -s -o /dev/null -w '%{http_code}' -X POST -H 'Content-Type: application/json' -d '{}' http://127.0.0.1:8080/AppServices.svc/GetHolidayYear)" = 200 ]; then
      echo "run.sh: service is up at http://127.0.0.1:8080/AppServices.svc/"; return 0
    fi
    sleep 1
  done
  echo "run.sh: the service did not answer; see $RUN/fastcgi.log" >&2; exit 1
}

test() {
  start
  local out="$RUN/test.log"
  set +e
  dotnet test "$ROOT/tests/AppServices.Tests" -nologo 2>&1 | tee "$out"
  local rc=${PIPESTATUS[0]}
  set -e
  # One closing line in the plain "N passed, N failed" form.
  local line; line=$(grep -E 'Passed!|Failed!' "$out" | tail -1)
  echo "$(echo "$line" | sed -E 's/.*Passed: *([0-9]+).*/\1/') passed, $(echo "$line" | sed -E 's/.*Failed: *([0-9]+).*/\1/') failed"
  return $rc
}

case "${1:-}" in
  install|start|stop|test) "$1" ;;
  *) echo "usage: bash run.sh install|start|test|stop" >&2; exit 2 ;;
esac
