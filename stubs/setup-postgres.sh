#!/usr/bin/env bash
# Stand-in for SQL Server (with stubs/SqlClient.cs): starts this machine's PostgreSQL server and makes the role and the
# database ncsystem (password ncsystem), with a DATETIME type so that the SQL Server schema runs unchanged.
set -e
pg_ctlcluster "$(ls /usr/lib/postgresql | sort -n | tail -1)" main start >/dev/null 2>&1 || true
pg="runuser -u postgres -- psql -q -v ON_ERROR_STOP=1"
$pg -tc "SELECT 1 FROM pg_roles WHERE rolname = 'ncsystem'" | grep -q 1 || $pg -c "CREATE ROLE ncsystem LOGIN PASSWORD 'ncsystem'"
$pg -tc "SELECT 1 FROM pg_database WHERE datname = 'ncsystem'" | grep -q 1 || {
  $pg -c "CREATE DATABASE ncsystem OWNER ncsystem"
  $pg -d ncsystem -c "CREATE DOMAIN datetime AS timestamp"
}
