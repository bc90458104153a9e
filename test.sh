#!/usr/bin/env bash
# Builds the solution and runs its tests on a local PostgreSQL.
# Installs Debian's postgresql package if it is missing, starts the server, creates the role and
# database the tests use and exports ZALDELIA_CONNECTION.
set -euo pipefail
cd "$(dirname "$0")"

SUDO=""
if [ "$(id -u)" -ne 0 ]; then SUDO="sudo"; fi

# PostgreSQL for Dados and Negocio; DejaVu Sans Mono keeps the receipt PDFs monospaced.
MISSING=""
command -v pg_lsclusters >/dev/null 2>&1 || MISSING="$MISSING postgresql"
dpkg -s fonts-dejavu-core >/dev/null 2>&1 || MISSING="$MISSING fonts-dejavu-core"
if [ -n "$MISSING" ]; then
  $SUDO apt-get update -qq
  DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $MISSING >/dev/null
fi

if [ -z "$(pg_lsclusters -h)" ]; then
  $SUDO pg_createcluster "$(ls /usr/lib/postgresql | sort -V | tail -1)" main
fi
read -r PGVER PGCLUSTER PGPORT PGSTATUS _ < <(pg_lsclusters -h | head -1)
if [ "$PGSTATUS" != "online" ]; then
  $SUDO pg_ctlcluster "$PGVER" "$PGCLUSTER" start
fi

AS_POSTGRES="runuser -u postgres --"
if [ -n "$SUDO" ]; then AS_POSTGRES="sudo -u postgres"; fi
psql_admin() { $AS_POSTGRES psql -p "$PGPORT" -v ON_ERROR_STOP=1 -qtAc "$1"; }
if [ "$(psql_admin "SELECT 1 FROM pg_roles WHERE rolname='zaldelia'")" != "1" ]; then
  psql_admin "CREATE ROLE zaldelia LOGIN CREATEDB PASSWORD 'zaldelia'"
fi
if [ "$(psql_admin "SELECT 1 FROM pg_database WHERE datname='zaldelia_test'")" != "1" ]; then
  psql_admin "CREATE DATABASE zaldelia_test OWNER zaldelia"
fi

export ZALDELIA_CONNECTION="${ZALDELIA_CONNECTION:-Host=127.0.0.1;Port=$PGPORT;Database=zaldelia_test;Username=zaldelia;Password=zaldelia}"

dotnet build ZaldeLia.sln -nologo -clp:ErrorsOnly
dotnet test ZaldeLia.sln --no-build "$@"
