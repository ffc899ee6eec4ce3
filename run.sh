#!/usr/bin/env bash
# Builds the plug-in, lays it out in the example host site under build/, and serves it:
#   ./run.sh start   install what is missing, start MariaDB (with an empty database), fastcgi-mono-server4
#                    and nginx, print the URLs
#   ./run.sh test    the same, run the tests, stop what it started
#   ./run.sh stop    stop what ./run.sh start started
# Settings: ORALHEALTH_PORT (web, 8080), ORALHEALTH_FCGI_PORT (9000).
set -euo pipefail
cd "$(dirname "$0")"
ROOT="$PWD"
BUILD="$ROOT/build"
PORT="${ORALHEALTH_PORT:-8080}"
FCGI_PORT="${ORALHEALTH_FCGI_PORT:-9000}"
URL="http://127.0.0.1:$PORT"
PIDS="$BUILD/pids"

install_missing() {
    local missing=()
    command -v mono >/dev/null || missing+=(mono-complete)
    command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
    command -v nginx >/dev/null || missing+=(nginx-light)
    command -v mariadbd >/dev/null || missing+=(mariadb-server)
    command -v curl >/dev/null || missing+=(curl)
    if [ ${#missing[@]} -gt 0 ]; then
        apt-get update -q
        DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${missing[@]}"
    fi
}

start_database() {
    mkdir -p "$BUILD"
    if ! mariadb-admin ping >/dev/null 2>&1; then
        service mariadb start >/dev/null
        cat /run/mysqld/mysqld.pid > "$BUILD/mariadb.pid"
    fi
    # The host stand-in keeps its data in memory, so each start begins with an empty database too.
    mariadb -e "DROP DATABASE IF EXISTS oralhealth"
    mariadb -e "CREATE DATABASE IF NOT EXISTS oralhealth;
        CREATE USER IF NOT EXISTS 'oralhealth'@'127.0.0.1' IDENTIFIED BY 'oralhealth';
        CREATE USER IF NOT EXISTS 'oralhealth'@'localhost' IDENTIFIED BY 'oralhealth';
        GRANT ALL ON oralhealth.* TO 'oralhealth'@'127.0.0.1';
        GRANT ALL ON oralhealth.* TO 'oralhealth'@'localhost';"
}

build() {
    dotnet build "$ROOT/src/FormPlugin-OralHealth.csproj" -c Release -nologo -v q
    rm -rf "$BUILD/site"
    mkdir -p "$BUILD/site/bin" "$BUILD/site/App_Data" "$BUILD/site/Plugins/OralHealth" "$BUILD/logs" "$BUILD/nginx-tmp"
    cp -r "$ROOT/stubs/site/." "$BUILD/site/"
    rm "$BUILD/site/nginx.conf"
    cp "$ROOT/src/OralHealthForm.aspx" "$BUILD/site/Plugins/OralHealth/"
    cp "$ROOT"/src/bin/Release/net48/*.dll "$BUILD/site/bin/"
    sed -e "s|@USER@|$(id -un)|g" -e "s|@BUILD@|$BUILD|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" "$ROOT/stubs/site/nginx.conf" > "$BUILD/nginx.conf"
}

start_servers() {
    if curl -s -o /dev/null "$URL"; then echo "$URL already answers: stop that server first" >&2; return 1; fi
    : > "$PIDS"
    fastcgi-mono-server4 /applications=/:"$BUILD/site" /socket=tcp:127.0.0.1:"$FCGI_PORT" \
        /logfile="$BUILD/logs/fastcgi.log" /loglevels=Standard > "$BUILD/logs/fastcgi.out" 2>&1 &
    echo $! >> "$PIDS"
    nginx -c "$BUILD/nginx.conf" -p "$BUILD" > "$BUILD/logs/nginx.out" 2>&1 &
    echo $! >> "$PIDS"
    for _ in $(seq 1 120); do
        if curl -sf -o /dev/null "$URL/signin.aspx"; then return 0; fi
        sleep 1
    done
    echo "the site did not answer at $URL" >&2
    return 1
}

stop() {
    if [ -f "$PIDS" ]; then
        while read -r pid; do kill "$pid" 2>/dev/null || true; done < "$PIDS"
        rm -f "$PIDS"
    fi
    if [ -f "$BUILD/mariadb.pid" ]; then
        kill "$(cat "$BUILD/mariadb.pid")" 2>/dev/null || true
        rm -f "$BUILD/mariadb.pid"
    fi
}

run_tests() {
    dotnet build "$ROOT/tests/FormPlugin-OralHealth.Tests/FormPlugin-OralHealth.Tests.csproj" -c Release -nologo -v q
    local packages runner out=0
    packages="$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')"
    runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
    ORALHEALTH_URL="$URL" ORALHEALTH_LOG="$BUILD/site/App_Data/site.log" \
    ORALHEALTH_AUTHTOKEN="$(grep -oP 'key="AuthToken" value="\K[^"]+' "$ROOT/stubs/site/web.config")" \
        mono "$runner" "$ROOT/tests/FormPlugin-OralHealth.Tests/bin/Release/net48/FormPlugin-OralHealth.Tests.dll" \
        -noshadow -xml "$BUILD/test-results.xml" || out=$?
    python3 - "$BUILD/test-results.xml" <<'PY' || true
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
total, failed, errors, skipped = (int(a.get(k)) for k in ("total", "failed", "errors", "skipped"))
print(f"{total - failed - skipped} passed, {failed + errors} failed, {skipped} skipped")
PY
    return $out
}

case "${1:-start}" in
    start)
        install_missing
        start_database
        build
        start_servers
        echo "Serving the plug-in at $URL (stop with ./run.sh stop):"
        echo "  form:  $URL/Plugins/OralHealth/OralHealthForm.aspx?AuthToken=<token>&ParentIDType=Referral&ParentID=1"
        echo "  REST:  POST $URL/api/OralHealthForm?AuthToken=<token>"
        echo "  log:   $BUILD/site/App_Data/site.log"
        ;;
    test)
        install_missing
        trap stop EXIT
        start_database
        build
        start_servers
        run_tests
        ;;
    stop)
        stop
        ;;
    *)
        echo "usage: $0 [start|test|stop]" >&2
        exit 2
        ;;
esac
