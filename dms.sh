#!/bin/bash
# dms.sh start | stop | test
#   start: installs what is missing, builds, starts PostgreSQL (schema on an empty database),
#          mono's FastCGI server and nginx, and prints the site's address.
#   stop:  stops the site (nginx and the FastCGI server).
#   test:  start, run the tests in tests/ against the running site, stop what it started.
set -e
ROOT=$(cd "$(dirname "$0")" && pwd)
SITE=$ROOT/site
RUN=$ROOT/.run
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9001}
export DMS_URL=http://127.0.0.1:$PORT/
export DMS_SITE=$SITE
export DMS_DB="Host=127.0.0.1;Port=5432;Database=dms;Username=dms;Password=dms"

install() {
  if ! command -v mono >/dev/null || ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null \
     || ! command -v pg_ctlcluster >/dev/null || ! command -v curl >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel mono-fastcgi-server4 nginx-light postgresql curl >/dev/null
  fi
}

build() {
  dotnet build "$ROOT/DMS.slnx" -nologo -v q "$@"
}

database() {
  local version
  version=$(ls /etc/postgresql | sort -n | tail -1)
  pg_ctlcluster "$version" main status >/dev/null 2>&1 || pg_ctlcluster "$version" main start
  local psql="runuser -u postgres -- psql -qtAX"
  [ "$($psql -c "select 1 from pg_roles where rolname='dms'")" = 1 ] || $psql -c "create role dms login password 'dms'"
  [ "$($psql -c "select 1 from pg_database where datname='dms'")" = 1 ] || $psql -c "create database dms owner dms"
  if [ -z "$(PGPASSWORD=dms psql -h 127.0.0.1 -U dms -d dms -qtAX -c "select 1 from pg_tables where tablename='dms_public_document'")" ]; then
    PGPASSWORD=dms psql -h 127.0.0.1 -U dms -d dms -q -v ON_ERROR_STOP=1 -f "$ROOT/db/schema.sql"
  fi
}

start() {
  install
  build
  database
  mkdir -p "$RUN" /var/lib/dms
  stop
  cat > "$RUN/nginx.conf" <<EOF
daemon off;
user root;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  include /etc/nginx/mime.types;
  access_log off;
  client_max_body_size 100m;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
EOF
  (cd "$SITE" && exec fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FCGI_PORT \
    </dev/null >"$RUN/fastcgi.log" 2>&1) &
  echo $! >"$RUN/fastcgi.pid"
  nginx -c "$RUN/nginx.conf" </dev/null >"$RUN/nginx.log" 2>&1 &
  for _ in $(seq 1 120); do
    if [ "$(curl -s -o /dev/null -w '%{http_code}' "${DMS_URL}DMS/PublicDocument/NoPowerAlert.aspx")" = 200 ]; then
      echo "DMS is running at ${DMS_URL} (sign in: ${DMS_URL}Login.ashx?UserID=ADMIN)"
      return 0
    fi
    sleep 1
  done
  echo "the site did not answer; see $RUN/fastcgi.log" >&2
  return 1
}

stop() {
  [ -f "$RUN/nginx.pid" ] && kill "$(cat "$RUN/nginx.pid")" 2>/dev/null || true
  [ -f "$RUN/fastcgi.pid" ] && kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true
  rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid"
  sleep 1
}

run_tests() {
  install
  build
  dotnet build "$ROOT/tests/DMS.Tests.csproj" -nologo -v q
  start
  local status=0
  local packages
  packages=$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: //')
  mono "$packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" \
    "$ROOT/tests/bin/DMS.Tests.dll" --work="$RUN" --noheader --inprocess || status=$?
  grep -o 'total="[0-9]*" passed="[0-9]*" failed="[0-9]*"' "$RUN/TestResult.xml" | head -1 \
    | sed -E 's/total="[0-9]*" passed="([0-9]*)" failed="([0-9]*)"/tests: \1 passed, \2 failed/'
  stop
  return $status
}

case "$1" in
  start) start ;;
  stop) stop ;;
  test) run_tests ;;
  *) echo "usage: $0 start|stop|test" >&2; exit 2 ;;
esac
