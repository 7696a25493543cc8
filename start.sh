#!/usr/bin/env bash
# Builds the page, then serves src/ at http://127.0.0.1:8080/Page1.aspx until stopped:
# Mono's FastCGI server runs the page, nginx passes it the requests.
set -e
cd "$(dirname "$0")"
dotnet build src/WebDataGrid.csproj
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
trap 'kill $!' EXIT
nginx -p "$PWD/" -c "$PWD/nginx.conf"
