#!/usr/bin/env bash
# Builds the site, creates its SQLite database when missing, and serves it on 127.0.0.1:$PORT (8080 by default),
# with fastcgi-mono-server4 on 127.0.0.1:$FASTCGI_PORT (PORT + 1 by default) behind nginx.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-$((PORT + 1))}
SITE=$PWD/src
RUN=$PWD/.run/$PORT
dotnet build src -nologo -v q
mkdir -p src/App_Data "$RUN"
[ -f src/App_Data/Database.db ] || sqlite3 src/App_Data/Database.db < src/schema.sql
sed -e "s|@RUN@|$RUN|g; s|@SITE@|$SITE|g; s|@PORT@|$PORT|g; s|@FASTCGI_PORT@|$FASTCGI_PORT|g" nginx.conf > "$RUN/nginx.conf"
fastcgi-mono-server4 /applications=/:"$SITE" /socket=tcp:127.0.0.1:$FASTCGI_PORT &
trap "kill $!" EXIT
nginx -c "$RUN/nginx.conf"
