#!/bin/bash
# Stand-in for Active Directory with Exchange (for ADExchangeManager's CreateExchangeMailBox): starts Debian's OpenLDAP
# server (slapd) on 127.0.0.1, loaded with exchange.schema, rootdse.ldif and directory.ldif from this folder.
# Needs the apt packages slapd and ldap-utils.
#   stubs/ldap/start-slapd.sh          start (does nothing when the directory already answers)
#   stubs/ldap/start-slapd.sh stop     stop the slapd this script started
# Settings (environment): AD_LDAP_PORT (3890), AD_LDAP_RUN (run folder, /tmp/ad-ldap-<port>).
# Admin bind: cn=admin,DC=torteza,DC=test / secret. Domain name for the code: 127.0.0.1:<port>.
set -e
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
PORT="${AD_LDAP_PORT:-3890}"
RUN="${AD_LDAP_RUN:-/tmp/ad-ldap-$PORT}"
SUFFIX="DC=torteza,DC=test"
ADMIN="cn=admin,$SUFFIX"
SLAPD="$(command -v slapd || echo /usr/sbin/slapd)"
SLAPADD="$(command -v slapadd || echo /usr/sbin/slapadd)"

answers() {
  ldapsearch -x -LLL -H "ldap://127.0.0.1:$PORT/" -D "$ADMIN" -w secret -s base -b "$SUFFIX" dn >/dev/null 2>&1
}

if [ "$1" = "stop" ]; then
  if [ -f "$RUN/slapd.pid" ]; then
    kill "$(cat "$RUN/slapd.pid")" 2>/dev/null || true
    for i in $(seq 50); do answers || break; sleep 0.1; done
  fi
  exit 0
fi

if answers; then echo "slapd already answers on ldap://127.0.0.1:$PORT/"; exit 0; fi

rm -rf "$RUN/data"
mkdir -p "$RUN/data"
cat > "$RUN/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $HERE/exchange.schema
modulepath /usr/lib/ldap
moduleload back_mdb
pidfile $RUN/slapd.pid
argsfile $RUN/slapd.args
rootDSE $HERE/rootdse.ldif
# Mono's DirectoryEntry can't read the RootDSE (it searches the DN "RootDSE"), so the code searches
# from the empty DN; slapd then takes the configuration naming context as the search base.
defaultsearchbase "CN=Configuration,$SUFFIX"
access to dn.base="" by * read
access to * by users read by * none
database mdb
maxsize 16777216
suffix "$SUFFIX"
rootdn "$ADMIN"
rootpw secret
directory $RUN/data
CONF
"$SLAPADD" -q -f "$RUN/slapd.conf" -l "$HERE/directory.ldif"
"$SLAPD" -f "$RUN/slapd.conf" -h "ldap://127.0.0.1:$PORT/"
for i in $(seq 100); do
  if answers; then echo "slapd answers on ldap://127.0.0.1:$PORT/ (run folder $RUN)"; exit 0; fi
  sleep 0.1
done
echo "slapd did not start; see: $SLAPD -d 1 -f $RUN/slapd.conf -h ldap://127.0.0.1:$PORT/" >&2
exit 1
