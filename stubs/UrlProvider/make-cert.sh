#!/bin/sh
# Makes the self-signed localhost certificate that the URL provider stand-in serves, in the PKCS#12
# encryption that Mono reads, and adds it to Mono's trust store of this user.
set -e
cd "$(dirname "$0")"
if [ ! -f localhost.pfx ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
        -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" -keyout localhost.key -out localhost.pem
    openssl pkcs12 -export -in localhost.pem -inkey localhost.key -out localhost.pfx -passout pass: \
        -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
fi
cert-sync --quiet --user localhost.pem
