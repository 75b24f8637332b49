#!/usr/bin/env bash
# Stand-in for SQL Server: starts a private MariaDB and the TDS stand-in (stubs/TdsStandIn), which
# speaks the subset of TDS 7.4 that this program's SqlClient calls use and hands the work to
# MariaDB. Not part of the product.
#
# Usage:  bash stubs/db-start.sh          start (or reuse) both servers and (re)load db/*.sql
#         bash stubs/db-start.sh stop     stop both servers (pid files in .run/)
#
# What "start" does, idempotently:
#   1. MariaDB: data folder $ROOT/.run/mariadb (created by mariadb-install-db when new; root has
#      no password), socket $ROOT/.run/mysqld.sock, TCP 127.0.0.1:${MARIADB_PORT:-33060},
#      sql_mode=MSSQL, lower_case_table_names=1, utf8mb4. Reused if already running.
#   2. Drops and recreates database `dbo`, then loads every $ROOT/db/*.sql in name order with the
#      mariadb client (DELIMITER // is fine). Runs on every call, so calling the script again
#      while the servers run is how to reload the db files.
#   3. Builds stubs/TdsStandIn (dotnet build -c Release) when its binary is missing or older than
#      its sources, and starts it on 127.0.0.1:${TDS_PORT:-14330}. A running stand-in is reused
#      (and told with SIGHUP to forget its cached procedure parameter lists); it is restarted only
#      when its binary is newer than the running process.
# Conventions the db/ files follow (details in stubs/TdsStandIn/Program.cs): procedure parameters
# are p_ + the caller's parameter name (matched ignoring case; left-out ones arrive NULL); the
# procedure sets @ReturnValue for SQL Server's RETURN value; each SELECT is one result set.
# Env: TDS_TRACE=1 logs every statement the stand-in sends to MariaDB.
# Logs: .run/mariadb.err, .run/tds.log. Connection string for the web app:
#   Data Source=127.0.0.1,14330;Initial Catalog=dbo;User ID=sa;Password=x;Encrypt=False;Pooling=true
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN="$ROOT/.run"
DATA="$RUN/mariadb"
SOCK="$RUN/mysqld.sock"
MPORT="${MARIADB_PORT:-33060}"
TPORT="${TDS_PORT:-14330}"
PROJ="$ROOT/stubs/TdsStandIn"
DLL="$PROJ/bin/Release/net10.0/TdsStandIn.dll"
MYSQL=(mariadb --no-defaults --socket="$SOCK" -uroot)

alive() { [ -f "$1" ] && kill -0 "$(cat "$1")" 2>/dev/null; }
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
wait_for() { # $1 = description, rest = command that must succeed
  local what="$1"; shift
  for _ in $(seq 1 120); do "$@" && return 0; sleep 0.5; done
  echo "db-start: $what did not come up; see $RUN" >&2; exit 1
}
stop_pid() { # $1 = pid file
  if alive "$1"; then
    local pid; pid="$(cat "$1")"; kill "$pid"
    for _ in $(seq 1 60); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
  fi
  rm -f "$1"
}

mkdir -p "$RUN"
if [ "${1:-}" = "stop" ]; then
  stop_pid "$RUN/tds.pid"
  stop_pid "$RUN/mariadb.pid"
  echo "db-start: stopped"
  exit 0
fi

# 1. MariaDB
if ! alive "$RUN/mariadb.pid"; then
  if [ ! -d "$DATA/mysql" ]; then
    INSTALL_DB="$(command -v mariadb-install-db || command -v mysql_install_db)"
    "$INSTALL_DB" --no-defaults --user=root --datadir="$DATA" \
      --auth-root-authentication-method=normal --skip-test-db >"$RUN/install-db.log" 2>&1
  fi
  MARIADBD="$(command -v mariadbd || echo /usr/sbin/mariadbd)"
  rm -f "$RUN/mariadb.pid"
  nohup "$MARIADBD" --no-defaults --user=root --datadir="$DATA" --socket="$SOCK" \
    --port="$MPORT" --bind-address=127.0.0.1 --pid-file="$RUN/mariadb.pid" \
    --log-error="$RUN/mariadb.err" --sql-mode=MSSQL --lower-case-table-names=1 \
    --log-bin-trust-function-creators=1 --character-set-server=utf8mb4 \
    --collation-server=utf8mb4_general_ci >/dev/null 2>&1 &
  wait_for "MariaDB" "${MYSQL[@]}" -e "SELECT 1" >/dev/null 2>&1
  wait_for "MariaDB pid file" test -s "$RUN/mariadb.pid"
fi

# 2. database dbo, from scratch
"${MYSQL[@]}" -e "DROP DATABASE IF EXISTS dbo; CREATE DATABASE dbo CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;"
shopt -s nullglob
for f in "$ROOT"/db/*.sql; do
  "${MYSQL[@]}" --default-character-set=utf8mb4 dbo <"$f" || { echo "db-start: loading $f failed" >&2; exit 1; }
done
shopt -u nullglob

# 3. the TDS stand-in
if [ ! -f "$DLL" ] || [ -n "$(find "$PROJ" -path "$PROJ/bin" -prune -o -path "$PROJ/obj" -prune -o \
     \( -name '*.cs' -o -name '*.csproj' \) -newer "$DLL" -print)" ]; then
  dotnet build "$PROJ" -c Release -nologo -v q >"$RUN/tds-build.log" 2>&1 \
    || { cat "$RUN/tds-build.log" >&2; exit 1; }
fi
if alive "$RUN/tds.pid" && [ "$DLL" -nt "$RUN/tds.pid" ]; then stop_pid "$RUN/tds.pid"; fi # binary newer than the process
if alive "$RUN/tds.pid"; then
  kill -HUP "$(cat "$RUN/tds.pid")"
else
  rm -f "$RUN/tds.pid"
  TDS_PORT="$TPORT" MARIADB_CS="${MARIADB_CS:-Server=127.0.0.1;Port=$MPORT;Database=dbo;User ID=root;AllowUserVariables=true;Pooling=false}" \
    setsid bash -c 'echo $$ >"$1"; exec dotnet "$2"' _ "$RUN/tds.pid" "$DLL" </dev/null >>"$RUN/tds.log" 2>&1 &
  wait_for "TDS stand-in pid file" test -s "$RUN/tds.pid"
  wait_for "TDS stand-in on port $TPORT" port_open "$TPORT"
fi
echo "db-start: MariaDB on 127.0.0.1:$MPORT (socket $SOCK), TDS stand-in on 127.0.0.1:$TPORT"
