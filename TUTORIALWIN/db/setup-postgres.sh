#!/bin/sh
# Makes the local PostgreSQL database that TUTORIALWIN.udl names: starts cluster 15/main if it is
# down, creates role plex (password plex) and database tutorialwin when missing, then loads
# schema.sql. Safe to run again. Run as root: sh TUTORIALWIN/db/setup-postgres.sh
set -e
here=$(cd "$(dirname "$0")" && pwd)
command -v pg_ctlcluster >/dev/null || { apt-get update && apt-get install -y postgresql; }
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start
pg() { echo "$1" | runuser -u postgres -- psql -v ON_ERROR_STOP=1 -v role=plex -v password=plex -v db=tutorialwin -tA; }
[ "$(pg "SELECT 1 FROM pg_roles WHERE rolname = :'role'")" = 1 ] || pg "CREATE ROLE :\"role\" LOGIN PASSWORD :'password'"
[ "$(pg "SELECT 1 FROM pg_database WHERE datname = :'db'")" = 1 ] || pg "CREATE DATABASE :\"db\" OWNER :\"role\""
PGPASSWORD=plex psql -q -h 127.0.0.1 -U plex -d tutorialwin -v ON_ERROR_STOP=1 -f "$here/schema.sql"
