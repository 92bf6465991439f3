#!/usr/bin/env bash
# Lets DNS (/etc/hosts) resolve the machines of the network table (stubs/network.tbl or
# $DFSSHARP_NETWORK_TABLE) to their loopback addresses: one line "<address> <name>.<domain>
# <name> <aliases>" for each machine line with an address. Rewrites its own lines only (marked
# "# dfsSharp network table"); needs root. "network-hosts.sh remove" takes them out again.
set -euo pipefail
HERE="$(cd "$(dirname "$0")" && pwd)"
TABLE="${DFSSHARP_NETWORK_TABLE:-$HERE/network.tbl}"
MARK="# dfsSharp network table"

KEEP="$(grep -v -- "$MARK" /etc/hosts || true)"
if [ "${1:-}" = "remove" ]; then
	printf '%s\n' "$KEEP" > /etc/hosts
	exit 0
fi
LINES="$(awk -v mark="$MARK" '
	$1 == "domain" { dns[$2] = $3 }
	$1 == "machine" && $3 != "-" && $3 ~ /^127\./ {
		aliases = ($4 == "-") ? "" : $4; gsub(",", " ", aliases)
		fqdn = ($5 in dns) ? $2 "." dns[$5] " " : ""
		print $3 "\t" fqdn $2 " " aliases "\t" mark
	}' "$TABLE")"
printf '%s\n%s\n' "$KEEP" "$LINES" > /etc/hosts
