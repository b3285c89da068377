#!/bin/sh
# Stands in for the certificates the ACS installation hands its components: a local CA, a TLS
# certificate for 127.0.0.1 (NATS broker, ACS API, audio server and the component's own HTTPS,
# also as PFX with an empty password) and a NATS client certificate. The CA is added to the
# system's trusted roots, as the ACS installer does on Windows (root needed).
# Also writes nats-tls.conf there: the broker at 127.0.0.1:<base+44> (base 55000 unless given),
# TLS with client certificates, as the ACS installation runs it.
# Usage: make-certs.sh <folder> [base-port]
set -e
dir=${1:?folder}
base=${2:-55000}
mkdir -p "$dir"
cd "$dir"
dir=$(pwd)
[ -f ca.crt ] || {
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/O=TELVONEX Communications AB/CN=Telvonex Stub CA" -keyout ca.key -out ca.crt
  printf 'subjectAltName=IP:127.0.0.1,DNS:localhost\nextendedKeyUsage=serverAuth,clientAuth\n' > server.ext
  openssl req -newkey rsa:2048 -nodes -subj "/O=TELVONEX Communications AB/CN=127.0.0.1" -keyout server.key -out server.csr
  openssl x509 -req -in server.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 3650 -extfile server.ext -out server.crt
  openssl pkcs12 -export -inkey server.key -in server.crt -passout pass: -out server.pfx
  printf 'extendedKeyUsage=clientAuth\n' > client.ext
  openssl req -newkey rsa:2048 -nodes -subj "/O=TELVONEX Communications AB/CN=telvonex_lannetor" -keyout client.key -out client.csr
  openssl x509 -req -in client.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 3650 -extfile client.ext -out client.crt
}
if [ -d /usr/local/share/ca-certificates ]; then
  cp ca.crt /usr/local/share/ca-certificates/telvonex-stub-ca.crt
  update-ca-certificates > /dev/null
fi
cat > nats-tls.conf <<CONF
listen: 127.0.0.1:$((base + 44))
tls {
  cert_file: "$dir/server.crt"
  key_file: "$dir/server.key"
  ca_file: "$dir/ca.crt"
  verify: true
}
CONF
