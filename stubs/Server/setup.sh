#!/usr/bin/env bash
# Stands in for public DNS and public certificates: points every host name the app's code names at
# this machine (one marked block in /etc/hosts) and makes a local certificate authority, trusted by
# the system store, that signs the stand-in server's certificate. Idempotent; run as root. Keys and
# certificates stay in /var/lib/ellevel-stub, outside git.
set -euo pipefail

DIR=/var/lib/ellevel-stub
NAMES="billing-api.example billing-api-test.example offers.example www.energy-offers.example utility-portal.example
webservices.example webservices-test.example energywebservices.example payments.example portal.example portal-test.example
sportello.example energia.example energy-provider.example"
NAMES=$(echo $NAMES)

mkdir -p "$DIR"
cd "$DIR"
if [ ! -f ca.key ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -keyout ca.key -out ca.crt -days 3650 -subj "/CN=ElleVel stand-in CA" \
        -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
    rm -f server.crt
fi
if [ ! -f server.crt ] || [ "$(cat names 2>/dev/null)" != "$NAMES" ]; then
    SAN=$(echo "$NAMES" | sed 's/\([^ ]*\)/DNS:\1/g; s/ /,/g')
    openssl req -newkey rsa:2048 -nodes -keyout server.key -out server.csr -subj "/CN=billing-api.example" 2>/dev/null
    printf 'subjectAltName=%s\nbasicConstraints=CA:FALSE\nkeyUsage=digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n' "$SAN" > server.ext
    openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -out server.crt -days 825 -extfile server.ext 2>/dev/null
    echo "$NAMES" > names
fi
chmod 600 ca.key server.key

if ! cmp -s ca.crt /usr/local/share/ca-certificates/ellevel-stub-ca.crt; then
    cp ca.crt /usr/local/share/ca-certificates/ellevel-stub-ca.crt
    update-ca-certificates >/dev/null 2>&1
fi

# /etc/hosts may be a mount point, so it is rewritten in place rather than replaced.
HOSTS=$(sed '/^# BEGIN ellevel-stub/,/^# END ellevel-stub/d' /etc/hosts)
printf '%s\n# BEGIN ellevel-stub\n127.0.0.1 %s\n# END ellevel-stub\n' "$HOSTS" "$NAMES" > /etc/hosts
echo "ellevel-stub: certificate in $DIR, host names mapped to 127.0.0.1"
