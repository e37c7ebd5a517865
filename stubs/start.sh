#!/usr/bin/env bash
# Starts the stand-ins on 127.0.0.1 in the background and returns once they answer:
#   bash stubs/start.sh        start
#   bash stubs/start.sh stop   stop what it started
# Needs a build (out/). Process ids and logs go to out/run/.
set -u
cd "$(dirname "$0")/.."
run=out/run
mkdir -p "$run"

stop() {
    for pidfile in "$run"/*.pid; do
        [ -e "$pidfile" ] || continue
        kill "$(cat "$pidfile")" 2> /dev/null
        rm -f "$pidfile"
    done
}

wait_for() { # url
    for _ in $(seq 1 60); do
        curl -s -o /dev/null "$1" && return 0
        sleep 0.5
    done
    echo "not answering: $1" >&2
    return 1
}

site() {
    :
}

case "${1:-}" in
    stop) stop; exit 0 ;;
    site) site; exit $? ;;
    site-stop) exit 0 ;;
esac
stop

mono out/stubs/AuthServer.exe 127.0.0.1 8080 pinsafe secret > "$run/authserver.log" 2>&1 &
echo $! > "$run/authserver.pid"
wait_for http://127.0.0.1:8080/pinsafe/SCImage
