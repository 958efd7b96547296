#!/bin/sh
# Makes the self-signed localhost certificate that the URL provider stand-in serves, in the PKCS#12
# encryption that Mono reads, and puts it in Mono's trust store of this user in place of the ones an
# earlier checkout made.
set -e
cd "$(dirname "$0")"
subject="/O=VegasUtilities URL provider stand-in/CN=localhost"
if [ ! -f localhost.pfx ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "$subject" \
        -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" -keyout localhost.key -out localhost.pem
    openssl pkcs12 -export -in localhost.pem -inkey localhost.key -out localhost.pfx -passout pass: \
        -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1
fi
for cer in "$HOME"/.config/.mono/certs/Trust/*.cer "$HOME"/.config/.mono/new-certs/Trust/*.0; do
    [ -f "$cer" ] || continue
    form=pem
    case "$cer" in *.cer) form=der ;; esac
    if openssl x509 -inform $form -in "$cer" -noout -subject 2>/dev/null | grep -q "VegasUtilities URL provider stand-in"; then
        rm -f "$cer"
    fi
done
cert-sync --quiet --user localhost.pem
