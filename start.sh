#!/bin/sh
# Starts MariaDB (the database is made on the first run), the NSDL stand-in, fastcgi-mono-server4 and nginx:
# the site answers on http://127.0.0.1:8080/Deductee/NonEmployee.aspx
set -e
cd "$(dirname "$0")"
./build.sh
service mariadb start
mariadb -e "USE tds" 2>/dev/null || db/setup.sh
mkdir -p /tmp/tds-nginx
nohup mono stubs/bin/NsdlPanService.exe 8091 > /tmp/tds-nginx/nsdl.log 2>&1 &
nohup fastcgi-mono-server4 /applications=/:"$PWD/src/SourceCode" /socket=tcp:127.0.0.1:9000 > /tmp/tds-nginx/fastcgi.log 2>&1 &
nginx -p "$PWD" -c conf/nginx.conf
