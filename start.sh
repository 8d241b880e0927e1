#!/bin/bash
# Starts the whole program: the SQL Server stand-in (stubs/SqlServer), the site under
# mono-fastcgi-server4 and nginx in front of it. Ctrl-C stops all three.
# Ports and folders come from these variables:
#   NETPOLLS_HTTP_PORT (8080), NETPOLLS_FASTCGI_PORT (9000), NETPOLLS_SQL_PORT (14330, as in web.config),
#   NETPOLLS_RUN_DIR (.run: database, nginx config and logs), NETPOLLS_WEB_ROOT (BriraTor.NetPolls.WebAdmin/src)
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
HTTP_PORT=${NETPOLLS_HTTP_PORT:-8080}
FASTCGI_PORT=${NETPOLLS_FASTCGI_PORT:-9000}
SQL_PORT=${NETPOLLS_SQL_PORT:-14330}
RUN_DIR=${NETPOLLS_RUN_DIR:-$ROOT/.run}
WEB_ROOT=${NETPOLLS_WEB_ROOT:-$ROOT/BriraTor.NetPolls.WebAdmin/src}

if [ ! -f "$WEB_ROOT/bin/BriraTor.NetPolls.WebAdmin.dll" ] || [ ! -f stubs/SqlServer/bin/SqlServerStandIn.exe ]; then
	dotnet build NetPolls.sln
fi

mkdir -p "$RUN_DIR/nginx"
cat > "$RUN_DIR/nginx.conf" <<CONF
daemon off;
pid $RUN_DIR/nginx/nginx.pid;
error_log $RUN_DIR/nginx/error.log;
events {}
http {
	access_log off;
	client_body_temp_path $RUN_DIR/nginx/body;
	fastcgi_temp_path $RUN_DIR/nginx/fastcgi;
	proxy_temp_path $RUN_DIR/nginx/proxy;
	uwsgi_temp_path $RUN_DIR/nginx/uwsgi;
	scgi_temp_path $RUN_DIR/nginx/scgi;
	server {
		listen 127.0.0.1:$HTTP_PORT;
		root $WEB_ROOT;
		location / {
			fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
		}
	}
}
CONF

PIDS=()
stop() {
	trap - INT TERM EXIT
	kill "${PIDS[@]}" 2>/dev/null || true
	wait 2>/dev/null || true
}
trap stop INT TERM EXIT

mono stubs/SqlServer/bin/SqlServerStandIn.exe "$SQL_PORT" "$RUN_DIR/netpolls.db" BriraTor.NetPolls/sql/NetPolls.sql &
PIDS+=($!)
MONO_IOMAP=all fastcgi-mono-server4 "/applications=/:$WEB_ROOT/" "/socket=tcp:127.0.0.1:$FASTCGI_PORT" &
PIDS+=($!)
nginx -c "$RUN_DIR/nginx.conf" &
PIDS+=($!)

echo "NetPolls runs at http://127.0.0.1:$HTTP_PORT/ (Ctrl-C stops it)"
wait -n
