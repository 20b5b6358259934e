#!/usr/bin/env bash
# Prepares the PostgreSQL that the SQL Server stand-in runs on (run as root): starts the newest
# installed cluster if it is down, creates the role forest (password forest; it may create databases,
# read the server's settings, as master.sys.master_files gives the data folder, and end the autovacuum
# workers of a database that DROP DATABASE ... WITH (FORCE) drops) and, when it is missing
# or --nowa is given, the database forest loaded from db/*.sql (in name order, forest.sql first), and its
# copy forest_kasa for the till's tests (their shop data stays apart). Prints the cluster's port.
set -euo pipefail
cd "$(dirname "$0")/../.."
wersja=$(ls /etc/postgresql | sort -V | tail -n 1)
pg_ctlcluster "$wersja" main status >/dev/null || pg_ctlcluster "$wersja" main start
port=$(pg_conftool -s "$wersja" main show port 2>/dev/null || echo 5432)
jako_postgres() { runuser -u postgres -- "$@"; }
jako_postgres psql -p "$port" -v ON_ERROR_STOP=1 -qc \
  "DO \$\$BEGIN IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = 'forest') THEN CREATE ROLE forest LOGIN PASSWORD 'forest'; END IF; END\$\$; GRANT pg_read_all_settings TO forest; GRANT pg_signal_backend TO forest; ALTER ROLE forest CREATEDB;"
if [ "${1:-}" = "--nowa" ] || ! jako_postgres psql -p "$port" -Atc "SELECT 1 FROM pg_database WHERE datname = 'forest'" | grep -q 1; then
  jako_postgres dropdb -p "$port" --force --if-exists forest
  jako_postgres createdb -p "$port" -E UTF8 -T template0 -l C -O forest forest
  for plik in db/*.sql; do
    PGPASSWORD=forest psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p "$port" -U forest -d forest -f "$plik"
  done
  jako_postgres dropdb -p "$port" --force --if-exists forest_kasa
  jako_postgres createdb -p "$port" -T forest -O forest forest_kasa
fi
echo "$port"
