#!/usr/bin/env bash
# Builds every project and runs all tests: the job service's against a throwaway PostgreSQL on
# 127.0.0.1 made from the shipped schema, the installer's under Mono and Xvfb. Run as root: the
# database runs as the postgres user.
set -euo pipefail
cd "$(dirname "$0")/.."
root=$PWD

dotnet build All.slnx

scratch=$(mktemp -d)
chown postgres "$scratch"
pg_bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
stop() {
    runuser -u postgres -- "$pg_bin/pg_ctl" -D "$scratch/data" -m fast stop > /dev/null 2>&1 || true
    rm -rf "$scratch"
}
trap stop EXIT
runuser -u postgres -- "$pg_bin/initdb" -D "$scratch/data" -A trust -U postgres > /dev/null
runuser -u postgres -- "$pg_bin/pg_ctl" -D "$scratch/data" -l "$scratch/postgres.log" -w \
    -o "-c listen_addresses=127.0.0.1 -p $port -k $scratch" start > /dev/null
psql -h 127.0.0.1 -p "$port" -U postgres -q -c 'CREATE DATABASE dms'
psql -h 127.0.0.1 -p "$port" -U postgres -d dms -q -v ON_ERROR_STOP=1 -f 004_ConfigurationJobInfrastructure/Database/dms-schema.sql

ConnectionStrings__DefaultConnection="Host=127.0.0.1;Port=$port;Database=dms;Username=postgres" \
    dotnet test tests/ConfigurationJob.Tests/ConfigurationJob.Tests.csproj --no-build

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
mkdir "$scratch/registry"
PATH="$root/stubs/bin:$PATH" MONO_IOMAP=all MONO_REGISTRY_PATH="$scratch/registry" \
    xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/CydetecPatchInstallerApp.Tests/bin/Debug/net48/CydetecPatchInstallerApp.Tests.dll -noshadow -noappdomain
