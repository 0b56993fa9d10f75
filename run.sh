#!/bin/bash
# Builds everything, starts MariaDB (if it is not running) with the schema, the lookup-site
# stand-in and the site (fastcgi-mono-server4 behind nginx).
#   ./run.sh start   serves http://127.0.0.1:8080/ until stopped
#   ./run.sh test    runs the tests against it, stops what it started and exits with their status
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
SUDO=
[ "$(id -u)" = 0 ] || SUDO=sudo

MISSING=
for p in curl mono-complete mono-fastcgi-server4 nginx-light mariadb-server; do
    dpkg -s $p >/dev/null 2>&1 || MISSING="$MISSING $p"
done
if [ -n "$MISSING" ]; then
    $SUDO apt-get update
    $SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y $MISSING
fi

dotnet build lanretix.slnx

RUN=$(mktemp -d)
STARTED_DB=
stop()
{
    kill $(cat "$RUN"/*.pid) 2>/dev/null || true
    [ -z "$STARTED_DB" ] || $SUDO service mariadb stop
}
trap stop EXIT

if ! $SUDO mariadb-admin ping >/dev/null 2>&1; then
    $SUDO service mariadb start
    STARTED_DB=1
fi
$SUDO mariadb < lanretix/App_Data/schema.sql

mono stubs/MobileInfo/bin/Debug/net48/MobileInfo.exe http://127.0.0.1:8081/ stubs/MobileInfo/mobile.txt > "$RUN/mobileinfo.log" 2>&1 &
echo $! > "$RUN/mobileinfo.pid"
fastcgi-mono-server4 /applications=/:"$ROOT/lanretix" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
sed "s|@WEBROOT@|$ROOT/lanretix|; s|@RUN@|$RUN|g" nginx.conf > "$RUN/nginx.conf"
nginx -c "$RUN/nginx.conf" &

for i in $(seq 120); do
    curl -sf http://127.0.0.1:8080/ >/dev/null && break
    sleep 1
done

if [ "$1" = test ]; then
    dotnet test tests
else
    echo "Serving http://127.0.0.1:8080/ (Ctrl-C stops it)"
    wait
fi
