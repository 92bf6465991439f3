#!/usr/bin/env bash
# Starts the Active Directory stand-in: OpenLDAP's slapd (Debian slapd, ldap-utils) as a plain
# process with its own configuration, schema (ad.schema) and data (directory.ldif), listening on
# the LDAP address of the network table's domain line (stubs/network.tbl or
# $DFSSHARP_NETWORK_TABLE), e.g. 127.0.0.1:3389. Does nothing when it already answers there.
# Its files are in $DFSSHARP_LDAP_DIR (default /tmp/dfssharp-ldap-<port>); "start.sh stop" ends it.
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"
TABLE="${DFSSHARP_NETWORK_TABLE:-$HERE/../network.tbl}"

read -r DNS ADDRESS < <(awk '$1 == "domain" { print $3, $5; exit }' "$TABLE")
HOST="${ADDRESS%:*}"
PORT="${ADDRESS##*:}"
[ "$PORT" = "$ADDRESS" ] && PORT=389
SUFFIX="DC=${DNS//./,DC=}"
RUN="${DFSSHARP_LDAP_DIR:-/tmp/dfssharp-ldap-$PORT}"
URL="ldap://$HOST:$PORT/"

if [ "${1:-}" = "stop" ]; then
	[ -f "$RUN/slapd.pid" ] && kill "$(cat "$RUN/slapd.pid")" 2>/dev/null || true
	exit 0
fi
if ldapsearch -x -H "$URL" -b "$SUFFIX" -s base -LLL dn >/dev/null 2>&1; then
	exit 0
fi

rm -rf "$RUN"
mkdir -p "$RUN/db"
cat > "$RUN/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $HERE/ad.schema
pidfile $RUN/slapd.pid
argsfile $RUN/slapd.args
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
maxsize 10485760
suffix "$SUFFIX"
rootdn "CN=admin,$SUFFIX"
rootpw sx
directory $RUN/db
access to * by * read
CONF
slapadd -q -f "$RUN/slapd.conf" -l "$HERE/directory.ldif"
slapd -f "$RUN/slapd.conf" -h "$URL"
for _ in $(seq 50); do
	ldapsearch -x -H "$URL" -b "$SUFFIX" -s base -LLL dn >/dev/null 2>&1 && exit 0
	sleep 0.2
done
echo "slapd did not answer on $URL" >&2
exit 1
