#!/bin/bash
# Stand-in for the Microsoft Graph service (for O365Authenticator.IsAdminUser): starts bin/GraphService.exe
# (built from this folder with the rest) on 127.0.0.1:443, answering https://graph.microsoft.com/v1.0/users/{upn}/memberOf
# from the mailbox store's accounts.txt. When missing, it makes a throw-away CA and a certificate for
# graph.microsoft.com (openssl), has the system and Mono trust the CA (update-ca-certificates, cert-sync) and adds
# "127.0.0.1 graph.microsoft.com" to /etc/hosts. Needs root (port 443, trust store, hosts).
#   stubs/graph/start-graph.sh          start (does nothing when something already answers on 127.0.0.1:443)
#   stubs/graph/start-graph.sh stop     stop the server this script started
# Settings (environment): O365_STUB_STORE (stubs/mailbox), GRAPH_RUN (run folder, /tmp/graph-stand-in).
set -e
HERE="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
REPO="$(cd "$HERE/../.." && pwd)"
RUN="${GRAPH_RUN:-/tmp/graph-stand-in}"
STORE="$(cd "${O365_STUB_STORE:-$REPO/stubs/mailbox}" && pwd)"
HOST=graph.microsoft.com

answers() { (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null; }

if [ "$1" = "stop" ]; then
  if [ -f "$RUN/graph.pid" ]; then
    kill "$(cat "$RUN/graph.pid")" 2>/dev/null || true
    rm -f "$RUN/graph.pid"
    for i in $(seq 50); do answers || break; sleep 0.1; done
  fi
  exit 0
fi

if answers; then echo "something already answers on 127.0.0.1:443"; exit 0; fi
[ -f "$REPO/bin/GraphService.exe" ] || { echo "build first: bin/GraphService.exe is missing" >&2; exit 1; }

mkdir -p "$RUN"
if [ ! -f "$RUN/server.pfx" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=Graph stand-in CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" \
    -keyout "$RUN/ca.key" -out "$RUN/ca.crt" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -subj "/CN=$HOST" -keyout "$RUN/server.key" -out "$RUN/server.csr" 2>/dev/null
  printf "subjectAltName=DNS:$HOST\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n" > "$RUN/server.ext"
  openssl x509 -req -days 825 -in "$RUN/server.csr" -CA "$RUN/ca.crt" -CAkey "$RUN/ca.key" -CAcreateserial \
    -extfile "$RUN/server.ext" -out "$RUN/server.crt" 2>/dev/null
  # Mono reads PKCS#12 files with the older SHA1/3DES protection only
  openssl pkcs12 -export -inkey "$RUN/server.key" -in "$RUN/server.crt" -out "$RUN/server.pfx" -passout pass: \
    -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
fi
CA_FILE=/usr/local/share/ca-certificates/graph-stand-in.crt
if ! cmp -s "$RUN/ca.crt" "$CA_FILE"; then
  mkdir -p "$(dirname "$CA_FILE")"
  cp "$RUN/ca.crt" "$CA_FILE"
  update-ca-certificates >/dev/null 2>&1
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
fi
grep -qE "^127\.0\.0\.1[[:space:]].*\b$HOST\b" /etc/hosts || echo "127.0.0.1 $HOST" >> /etc/hosts

O365_STUB_STORE="$STORE" nohup mono "$REPO/bin/GraphService.exe" "$RUN/server.pfx" > "$RUN/graph.log" 2>&1 &
echo $! > "$RUN/graph.pid"
for i in $(seq 100); do
  if answers; then echo "Graph stand-in answers on https://$HOST/ (127.0.0.1:443, store $STORE, run folder $RUN)"; exit 0; fi
  sleep 0.1
done
echo "the Graph stand-in did not start; see $RUN/graph.log" >&2
exit 1
