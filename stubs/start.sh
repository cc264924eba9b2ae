#!/bin/bash
# Starts PostgreSQL (installed from Debian where missing) with the database pemis, made from src/pemis.sql
# where missing; then, unless the first argument is --db-only, the SQL Server stand-in on 127.0.0.1, port
# ${PEMIS_PORT:-1433}: in the foreground, or, given a command, in the background while that command runs.
set -e
cd "$(dirname "$0")/.."
if ! command -v pg_ctlcluster > /dev/null; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y postgresql
fi
pg_ctlcluster 15 main status > /dev/null || pg_ctlcluster 15 main start
user=$(id -un)
if ! su postgres -c "psql -tAc \"select 1 from pg_roles where rolname = '$user'\"" | grep -q 1; then
    su postgres -c "createuser -s $user"
fi
if ! psql -d postgres -tAc "select 1 from pg_database where datname = 'pemis'" | grep -q 1; then
    createdb pemis
    psql -q -v ON_ERROR_STOP=1 -d pemis -f src/pemis.sql
fi
[ "$1" = "--db-only" ] && exit 0
port=${PEMIS_PORT:-1433}
dotnet build -v q stubs/SqlServerStandIn.csproj
if [ $# -eq 0 ]; then
    exec dotnet stubs/bin/Debug/net10.0/SqlServerStandIn.dll "$port"
fi
dotnet stubs/bin/Debug/net10.0/SqlServerStandIn.dll "$port" &
trap "kill $!" EXIT
for i in $(seq 150); do
    (echo > "/dev/tcp/127.0.0.1/$port") 2> /dev/null && break
    sleep 0.2
done
"$@"
