#!/usr/bin/env bash
# Starts the program with all it needs on this machine and keeps it up: installs the Debian packages,
# builds, starts MariaDB and loads the schema files afresh, starts the stand-ins in stubs/, then
# fastcgi-mono-server4 and nginx serving src/ on http://127.0.0.1:8080/. The process ids of what it
# started go to .run/pids; .run/outbox.txt holds the messages that the OTP gateway stand-in delivers.
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run
PACKAGES="mono-devel mono-fastcgi-server4 nginx-light mariadb-server libgdiplus fonts-dejavu-core curl"

if [ -f "$RUN/pids" ]; then kill $(cat "$RUN/pids") 2>/dev/null || true; sleep 2; fi
mkdir -p "$RUN" && rm -f "$RUN/pids" "$RUN/outbox.txt"

if ! dpkg -s $PACKAGES >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y $PACKAGES
fi

dotnet build src/PLCCWebAPI.csproj
dotnet build stubs/Gateway/Gateway.csproj -o "$RUN/gateway"

if ! mariadb-admin ping >/dev/null 2>&1; then
  service mariadb start
  cat /run/mysqld/mysqld.pid >> "$RUN/pids"
fi
mariadb -e "DROP DATABASE IF EXISTS plcc_cc; DROP DATABASE IF EXISTS plcc_bcif;
  CREATE DATABASE plcc_cc; CREATE DATABASE plcc_bcif;
  CREATE USER IF NOT EXISTS 'plcc'@'%' IDENTIFIED BY 'plcc';
  GRANT ALL ON plcc_cc.* TO 'plcc'@'%'; GRANT ALL ON plcc_bcif.* TO 'plcc'@'%';"
mariadb plcc_cc < src/App_Data/PLCC.sql
mariadb < stubs/bank.sql

setting() { sed -n "s/.*key=\"$1\" value=\"\([^\"]*\)\".*/\1/p" src/Web.config; }
GATEWAY_OUTBOX="$RUN/outbox.txt" APISecreteKey=$(setting APISecreteKey) KFSXAPIKey=$(setting KFSXAPIKey) \
  nohup dotnet "$RUN/gateway/Gateway.dll" --urls http://127.0.0.1:8090 > "$RUN/gateway.log" 2>&1 &
echo $! >> "$RUN/pids"

nohup fastcgi-mono-server4 /applications=/:"$ROOT/src" /socket=tcp:127.0.0.1:9000 > "$RUN/fastcgi.log" 2>&1 &
echo $! >> "$RUN/pids"

cat > "$RUN/nginx.conf" <<NGINX
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log $RUN/nginx-access.log;
  client_body_temp_path $RUN/nginx-body;
  server {
    listen 127.0.0.1:8080;
    root $ROOT/src;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
NGINX
nginx -c "$RUN/nginx.conf"
sleep 1
cat "$RUN/nginx.pid" >> "$RUN/pids"

echo "waiting for the program (the first request compiles Global.asax)..."
for i in $(seq 1 60); do
  if curl -sf -o /dev/null http://127.0.0.1:8080/api/values && curl -s -o /dev/null http://127.0.0.1:8090/; then
    echo "PLCC Web API is up on http://127.0.0.1:8080/"
    exit 0
  fi
  sleep 3
done
echo "the program did not answer; see $RUN/*.log" >&2
exit 1
