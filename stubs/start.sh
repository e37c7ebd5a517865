#!/usr/bin/env bash
# Starts the stand-ins on 127.0.0.1 in the background and returns once they answer:
#   bash stubs/start.sh            everything, over a fresh working copy of the stand-in site (out/site)
#   bash stubs/start.sh stop       stop what it started
#   bash stubs/start.sh site       (re)start only the site host, keeping the site as it is (iisreset)
#   bash stubs/start.sh site-stop  stop only the site host
# Authentication server: http://127.0.0.1:8080/pinsafe/   site: http://127.0.0.1:8090/
# Directory: ldap://127.0.0.1:3890/dc=example,dc=com (fresh from stubs/ldap/users.ldif each start)
# Needs a build (out/). Process ids, logs and the nginx configuration go to out/run/.
set -u
cd "$(dirname "$0")/.."
root=$(pwd)
run=$root/out/run
site=$root/out/site
mkdir -p "$run"

stop() { # name; waits until the process has gone, so that its port is free again
    if [ -e "$run/$1.pid" ]; then
        pid=$(cat "$run/$1.pid")
        kill "$pid" 2> /dev/null
        for _ in $(seq 1 50); do
            kill -0 "$pid" 2> /dev/null || break
            sleep 0.1
        done
        kill -9 "$pid" 2> /dev/null
        rm -f "$run/$1.pid"
    fi
}

wait_for() { # url
    for _ in $(seq 1 120); do
        case $(curl -s -o /dev/null -w '%{http_code}' "$1") in
            000|502) ;;
            *) return 0 ;;
        esac
        sleep 0.5
    done
    echo "not answering: $1" >&2
    return 1
}

start_site() {
    stop fastcgi
    fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 > "$run/fastcgi.log" 2>&1 &
    echo $! > "$run/fastcgi.pid"
    wait_for http://127.0.0.1:8090/
}

case "${1:-}" in
    stop) for name in nginx fastcgi authserver slapd; do stop $name; done; exit 0 ;;
    site) start_site; exit $? ;;
    site-stop) stop fastcgi; exit 0 ;;
esac
for name in nginx fastcgi authserver slapd; do stop $name; done

mono out/stubs/AuthServer.exe 127.0.0.1 8080 pinsafe secret > "$run/authserver.log" 2>&1 &
echo $! > "$run/authserver.pid"

rm -rf "$run/ldap"
mkdir -p "$run/ldap"
sed "s|RUN|$run|g" stubs/ldap/slapd.conf > "$run/slapd.conf"
slapadd -f "$run/slapd.conf" -l stubs/ldap/users.ldif > "$run/slapd.log" 2>&1 || exit 1
slapd -f "$run/slapd.conf" -h ldap://127.0.0.1:3890/ -d 0 >> "$run/slapd.log" 2>&1 &

rm -rf "$site"
cp -r stubs/site "$site"
mkdir -p "$site/bin" "$run/nginx"
cp out/stubs/IisStandIn.dll out/stubs/Microsoft.SharePoint.dll "$site/bin/"
cat > "$run/nginx.conf" <<CONF
daemon off;
user root;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/nginx/body;
    fastcgi_temp_path $run/nginx/fastcgi;
    proxy_temp_path $run/nginx/proxy;
    uwsgi_temp_path $run/nginx/uwsgi;
    scgi_temp_path $run/nginx/scgi;
    server {
        listen 127.0.0.1:8090;
        root $site;
        index default.aspx;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c "$run/nginx.conf" > "$run/nginx.log" 2>&1 &
sleep 0.5

wait_for http://127.0.0.1:8080/pinsafe/SCImage && start_site
