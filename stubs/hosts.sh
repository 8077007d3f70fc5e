#!/usr/bin/env bash
# Starts and stops the stand-ins for the hosts this machine lacks (see README):
#   bash stubs/hosts.sh start [db] [web] [smtp]   (default: db web)
#   bash stubs/hosts.sh stop
# db: Debian's PostgreSQL cluster with the database $SCOREBOARD_DB (default scoreboard) and its
# schema, and the TDS stand-in on 127.0.0.1:1433; web: mono-fastcgi-server4 behind nginx (site
# 127.0.0.1:8080, web service 127.0.0.1:8081); smtp: aiosmtpd on 127.0.0.1:25, storing mails in $RUN/maildir.
# Logs, pid files and the event log go to $RUN (/tmp/scoreboard). Build first: dotnet build.
set -eu
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=/tmp/scoreboard
DB=${SCOREBOARD_DB:-scoreboard}
PG="Host=127.0.0.1;Username=scoreboard;Password=scoreboard;Database=$DB"
mkdir -p "$RUN"

background() { # name, command...
    local name=$1; shift
    nohup "$@" >"$RUN/$name.log" 2>&1 &
    echo $! >"$RUN/$name.pid"
}

wait_port() {
    for _ in $(seq 1 60); do
        (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 1
    done
    echo "nothing answers on port $1; see $RUN" >&2
    return 1
}

start_db() {
    local cluster
    [ -n "$(pg_lsclusters -h)" ] || pg_createcluster "$(ls /usr/lib/postgresql | sort -n | tail -n 1)" main
    cluster=$(pg_lsclusters -h | head -n 1 | awk '{print $1 " " $2}')
    pg_ctlcluster $cluster start 2>/dev/null || true
    wait_port 5432
    if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'scoreboard'\"" | grep -q 1; then
        su postgres -c "psql -qc \"CREATE ROLE scoreboard LOGIN PASSWORD 'scoreboard'\""
    fi
    if ! su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = '$DB'\"" | grep -q 1; then
        su postgres -c "createdb -O scoreboard $DB"
        PGPASSWORD=scoreboard psql -q -h 127.0.0.1 -U scoreboard -d "$DB" -v ON_ERROR_STOP=1 \
            -f "$ROOT/003_ScoreboardSystemMonitorData/sql/scoreboard.sql"
    fi
    background tds dotnet "$ROOT/stubs/TdsStandIn/bin/Debug/net10.0/TdsStandIn.dll" "$PG"
    wait_port 1433
}

start_web() {
    background fastcgi-site fastcgi-mono-server4 "/applications=/:$ROOT/004_ScoreboardSystemMonitorWeb/src" /socket=tcp:127.0.0.1:9080
    background fastcgi-service fastcgi-mono-server4 "/applications=/:$ROOT/001_ScoreboardSystemMonitorWebServic/src" /socket=tcp:127.0.0.1:9081
    wait_port 9080
    wait_port 9081
    nginx -p "$ROOT/" -c stubs/nginx.conf
}

start_smtp() {
    mkdir -p "$RUN/maildir/cur" "$RUN/maildir/new" "$RUN/maildir/tmp"
    background smtp /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$RUN/maildir"
    wait_port 25
}

case "${1:-}" in
start)
    shift
    [ $# -gt 0 ] || set -- db web
    for host in "$@"; do "start_$host"; done
    ;;
stop)
    [ -f "$RUN/nginx.pid" ] && nginx -p "$ROOT/" -c stubs/nginx.conf -s stop 2>/dev/null || true
    for pid in "$RUN"/*.pid; do
        [ -f "$pid" ] && [ "$pid" != "$RUN/nginx.pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
        rm -f "$pid"
    done
    ;;
*)
    echo "usage: $0 start [db] [web] [smtp] | stop" >&2
    exit 2
    ;;
esac
