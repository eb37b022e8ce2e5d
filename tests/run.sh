#!/usr/bin/env bash
# Installs what the tests need (socat, PostgreSQL from Debian) when missing, starts PostgreSQL,
# creates the test database from Server/Database/schema.sql, makes the serial link (a socat pty
# pair) and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."

need=()
command -v socat >/dev/null || need+=(socat)
ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1 || need+=(postgresql)
if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi

# PostgreSQL: the Debian cluster, on this machine only.
pg_ver=$(ls /usr/lib/postgresql | sort -n | tail -1)
if ! pg_lsclusters -h | grep -q online; then
    pg_lsclusters -h | grep -q "^$pg_ver main" || pg_createcluster "$pg_ver" main >/dev/null
    pg_ctlcluster "$pg_ver" main start
fi
su postgres -c "psql -q -c \"ALTER USER postgres PASSWORD 'postgres';\""
su postgres -c "psql -q -c 'DROP DATABASE IF EXISTS ${ROBOT_DB_NAME:-robot_service};'"
su postgres -c "psql -q -c 'CREATE DATABASE ${ROBOT_DB_NAME:-robot_service};'"
if [ -f Server/Database/schema.sql ]; then
    su postgres -c "psql -q -v ON_ERROR_STOP=1 -d ${ROBOT_DB_NAME:-robot_service}" < Server/Database/schema.sql
fi
export ROBOT_DB="Host=localhost;Username=postgres;Password=postgres;Database=${ROBOT_DB_NAME:-robot_service}"

# The serial link: Server opens $ROBOT_LINK_DIR/pc, the robot stand-in $ROBOT_LINK_DIR/robot.
export ROBOT_LINK_DIR=$(mktemp -d)
socat pty,raw,echo=0,link="$ROBOT_LINK_DIR/pc" pty,raw,echo=0,link="$ROBOT_LINK_DIR/robot" &
socat_pid=$!
trap 'kill $socat_pid 2>/dev/null || true' EXIT
for _ in $(seq 50); do [ -e "$ROBOT_LINK_DIR/robot" ] && break; sleep 0.1; done

dotnet test tests/Server.Tests/Server.Tests.csproj
