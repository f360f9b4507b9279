#!/usr/bin/env bash
# Serves the site on 127.0.0.1:$PORT (default 8080): Mono's FastCGI server runs the root as the
# ASP.NET application and nginx passes every request to it. Stopping this script stops both.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
cat > "$run/nginx.conf" <<CONF
daemon off;
user $(id -un);
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME $PWD\$fastcgi_script_name;
            fastcgi_pass unix:$run/fastcgi.socket;
        }
    }
}
CONF
fastcgi-mono-server4 --applications=/:"$PWD" --socket=unix --filename="$run/fastcgi.socket" &
nginx -e "$run/error.log" -c "$run/nginx.conf" &
wait -n
