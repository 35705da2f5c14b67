#!/usr/bin/env bash
# Database server for the platform: installs PostgreSQL 15 where it is missing, makes the
# en_US.UTF-8 locale, starts a cluster of that locale on 127.0.0.1:5432 and creates the centre,
# company and mail-centre databases from the project's scripts.
#   setup.sh           creates what is missing and applies the scripts again
#   setup.sh --reset   drops the platform's databases first (the tests start from these)
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
web=$(dirname "$here")
queries="$web/wwwroot/_Queries_PG"
bin=/usr/lib/postgresql/15/bin
data=/var/lib/postgresql/welmevex-15
password=welmevex

if [ ! -x "$bin/pg_ctl" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql-15 locales >/dev/null
fi
if ! locale -a | grep -qix 'en_US.utf8'; then
    command -v locale-gen >/dev/null || DEBIAN_FRONTEND=noninteractive apt-get install -y -qq locales >/dev/null
    sed -i 's/^# *en_US.UTF-8 UTF-8/en_US.UTF-8 UTF-8/' /etc/locale.gen
    grep -q '^en_US.UTF-8 UTF-8' /etc/locale.gen || echo 'en_US.UTF-8 UTF-8' >> /etc/locale.gen
    locale-gen >/dev/null
fi

as_postgres() { runuser -u postgres -- "$@"; }

if [ ! -f "$data/PG_VERSION" ]; then
    mkdir -p "$data"
    chown postgres:postgres "$data"
    echo "$password" > /tmp/welmevex-pwfile
    chown postgres /tmp/welmevex-pwfile
    as_postgres "$bin/initdb" -D "$data" -U postgres --pwfile=/tmp/welmevex-pwfile \
        --locale=en_US.UTF-8 --encoding=UTF8 --auth-local=trust --auth-host=scram-sha-256 >/dev/null
    rm -f /tmp/welmevex-pwfile
fi
if ! as_postgres "$bin/pg_ctl" -D "$data" status >/dev/null 2>&1; then
    pg_ctlcluster 15 main stop >/dev/null 2>&1 || true
    mkdir -p /var/run/postgresql && chown postgres:postgres /var/run/postgresql
    as_postgres "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w \
        -o "-c listen_addresses=127.0.0.1 -c port=5432 -c max_connections=300" start >/dev/null
fi

psql_as() { as_postgres psql -X -q -v ON_ERROR_STOP=1 -h /var/run/postgresql -p 5432 -U postgres "$@"; }

if [ "${1:-}" = "--reset" ]; then
    for db in $(psql_as -At -d postgres -c "SELECT datname FROM pg_database WHERE datname LIKE 'welmevex\_%'"); do
        psql_as -d postgres -c "DROP DATABASE \"$db\" WITH (FORCE)"
    done
fi

create_db() {
    if [ -z "$(psql_as -At -d postgres -c "SELECT 1 FROM pg_database WHERE datname = '$1'")" ]; then
        psql_as -d postgres -c "CREATE DATABASE $1 ENCODING 'UTF8' LC_COLLATE 'en_US.UTF-8' LC_CTYPE 'en_US.UTF-8'"
    fi
}

create_db welmevex_center
create_db welmevex_company
create_db welmevex_mailcenter

for file in "$here"/Center*.sql; do [ -f "$file" ] && psql_as -d welmevex_center -f "$file"; done
for file in "$here"/MailCenter*.sql; do [ -f "$file" ] && psql_as -d welmevex_mailcenter -f "$file"; done
# The company scripts in the order CompanyBiz.CreateNewDatabase runs their folders.
for folder in Tables Functions Views Procedures DefaultData; do
    for file in $(find "$queries/$folder" -type f | sort); do
        psql_as -d welmevex_company -f "$file"
    done
done
echo "PostgreSQL ready on 127.0.0.1:5432 (welmevex_center, welmevex_company, welmevex_mailcenter)"
