#!/usr/bin/env bash
# Stand-in for the program's database server. The code reaches a Firebird server over ODBC
# (GetFBirdStmt), and Debian has no Firebird ODBC driver, so PostgreSQL through psqlODBC
# (driver "PostgreSQL Unicode") stands in. Starts the local server if needed, creates the user
# and database, and loads db/schema.sql. Run as root or as a user that may sudo to postgres.
set -eu
DB_NAME=${DB_NAME:-lotreport}
DB_USER=${DB_USER:-lotreport}
DB_PASS=${DB_PASS:-Lot4Report}
here=$(cd "$(dirname "$0")/.." && pwd)
pg() { runuser -u postgres -- "$@"; }

pg_lsclusters -h | grep -q online || pg_ctlcluster "$(pg_lsclusters -h | awk 'NR==1{print $1}')" main start
pg psql -v ON_ERROR_STOP=1 -q -d postgres <<SQL
SELECT 'CREATE ROLE "$DB_USER" LOGIN' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = '$DB_USER') \gexec
ALTER ROLE "$DB_USER" PASSWORD '$DB_PASS';
SELECT 'CREATE DATABASE "$DB_NAME" OWNER "$DB_USER"' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = '$DB_NAME') \gexec
SQL
PGPASSWORD=$DB_PASS PGOPTIONS="-c client_min_messages=warning" psql -v ON_ERROR_STOP=1 -q -h localhost -U "$DB_USER" -d "$DB_NAME" -f "$here/db/schema.sql"
