#!/usr/bin/env bash
# Builds the site and its tests, starts the site with start.sh on a loopback port ($PORT, 8090 by default),
# runs the tests against it and stops the site.
set -e
cd "$(dirname "$0")"
export PORT=${PORT:-8090}
dotnet build tests -nologo -v q
mkdir -p .run
setsid ./start.sh > .run/site-$PORT.log 2>&1 &
SITE=$!
trap "kill -- -$SITE" EXIT
for i in $(seq 180); do curl -sf -o /dev/null http://127.0.0.1:$PORT/ && break; sleep 1; done
SITE_URL=http://127.0.0.1:$PORT/ dotnet test tests --no-build
