#!/bin/bash
# Starts the Active Directory stand-in: OpenLDAP's slapd (Debian packages slapd, ldap-utils) on
# 127.0.0.1:$DIRECTORY_PORT (default 3890), with ad.schema and the data of seed.ldif. Its state lives
# in $DIRECTORY_STATE (default $TMPDIR/vision-directory). A slapd already running there on the same
# seed is left as it is; otherwise it is stopped and started afresh. Prints the setting that points
# the code at it: DIRECTORY_SERVER=host:port.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
port="${DIRECTORY_PORT:-3890}"
state="${DIRECTORY_STATE:-${TMPDIR:-/tmp}/vision-directory}"
url="ldap://127.0.0.1:$port/"
seed="$(cat "$here/ad.schema" "$here/seed.ldif" | md5sum | cut -d' ' -f1)"

if [ "$(cat "$state/seed" 2>/dev/null)" = "$seed:$port" ] && ldapsearch -x -H "$url" -b "" -s base >/dev/null 2>&1; then
    echo "DIRECTORY_SERVER=127.0.0.1:$port"
    exit 0
fi
if [ -f "$state/slapd.pid" ]; then
    kill "$(cat "$state/slapd.pid")" 2>/dev/null || true
    for i in $(seq 50); do [ -f "$state/slapd.pid" ] || break; sleep 0.1; done
fi
rm -rf "$state"
mkdir -p "$state/db"
printf 'dn:\ndefaultNamingContext: DC=vision,DC=local\n' >"$state/rootdse.ldif"
cat >"$state/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $here/ad.schema
pidfile $state/slapd.pid
argsfile $state/slapd.args
modulepath /usr/lib/ldap
moduleload back_mdb
rootDSE $state/rootdse.ldif
access to * by * read
database mdb
suffix "DC=vision,DC=local"
directory $state/db
maxsize 16777216
index objectClass,objectGUID,objectSid,sAMAccountName,legacyExchangeDN,member eq
CONF
slapadd -q -f "$state/slapd.conf" -l "$here/seed.ldif"
slapd -f "$state/slapd.conf" -h "$url"
for i in $(seq 50); do
    ldapsearch -x -H "$url" -b "" -s base >/dev/null 2>&1 && break
    sleep 0.1
done
echo "$seed:$port" >"$state/seed"
echo "DIRECTORY_SERVER=127.0.0.1:$port"
