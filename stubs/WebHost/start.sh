#!/bin/bash
# Stand-in for IIS: serves the web application with nginx (Debian package nginx) on
# 127.0.0.1:$WEB_PORT (default 8088) in front of Mono's ASP.NET FastCGI server (Debian package
# mono-fastcgi-server4) on 127.0.0.1:$WEB_FASTCGI_PORT (default 9088). The site is put together in
# $WEB_STATE (default $TMPDIR/vision-web): the markup of ValvoLio.WebApplication/src linked in, its
# bin the build's bin/ValvoLio.WebApplication and this folder's Windows authentication module. A host
# already serving the same build there on the same ports is left as it is; otherwise it is stopped and
# started afresh. Prints the site's address: WEB_URL=http://127.0.0.1:port/. "start.sh stop" stops it.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
root="$(cd "$here/../.." && pwd)"
port="${WEB_PORT:-8088}"
fastcgi="${WEB_FASTCGI_PORT:-9088}"
state="${WEB_STATE:-${TMPDIR:-/tmp}/vision-web}"
build="$root/bin/ValvoLio.WebApplication"

stop() {
    for name in nginx fastcgi; do
        if [ -f "$state/$name.pid" ]; then
            pid="$(cat "$state/$name.pid")"
            kill "$pid" 2>/dev/null || true
            for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
            rm -f "$state/$name.pid"
        fi
    done
}

# True once the site answers a page with 200.
answers() {
    { exec 3<>"/dev/tcp/127.0.0.1/$port"; } 2>/dev/null || return 1
    printf 'GET /Error.aspx HTTP/1.0\r\nHost: 127.0.0.1\r\n\r\n' >&3
    timeout 60 head -n 1 <&3 | grep -q ' 200 '
    local ok=$?
    exec 3<&-
    return $ok
}

if [ "${1:-}" = "stop" ]; then
    stop
    exit 0
fi
key="$(find "$build" "$root/bin/WebHost" "$root/ValvoLio.WebApplication/src" -type f | sort | xargs cat | md5sum | cut -d' ' -f1):$port:$fastcgi"
if [ "$(cat "$state/key" 2>/dev/null)" = "$key" ] && answers; then
    echo "WEB_URL=http://127.0.0.1:$port/"
    exit 0
fi
stop
rm -rf "$state"
mkdir -p "$state/site/bin" "$state/temp"
cp -rs "$root/ValvoLio.WebApplication/src/." "$state/site/"
ln -s "$build"/* "$root/bin/WebHost/WebHost.dll" "$state/site/bin/"
cat >"$state/nginx.conf" <<CONF
daemon on;
pid $state/nginx.pid;
error_log $state/nginx.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $state/temp/body;
    fastcgi_temp_path $state/temp/fastcgi;
    proxy_temp_path $state/temp/proxy;
    uwsgi_temp_path $state/temp/uwsgi;
    scgi_temp_path $state/temp/scgi;
    client_max_body_size 64m;
    server {
        listen 127.0.0.1:$port;
        root $state/site;
        location / {
            fastcgi_pass 127.0.0.1:$fastcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
MONO_IOMAP=all setsid fastcgi-mono-server4 /applications=/:"$state/site" /socket=tcp:127.0.0.1:$fastcgi \
    </dev/null >"$state/fastcgi.log" 2>&1 &
echo $! >"$state/fastcgi.pid"
nginx -c "$state/nginx.conf" -p "$state/"
for i in $(seq 120); do
    answers && break
    sleep 0.5
done
answers
echo "$key" >"$state/key"
echo "WEB_URL=http://127.0.0.1:$port/"
