#!/usr/bin/env bash
# Host setup for running the kit on Debian with Mono (stands in for the Windows machine it was
# written for): installs Mono, Firebird and Xvfb, lets Mono load "fbclient.dll" as libfbclient.so.2
# and lets two processes share one Firebird database file; makes Mono trust the cloud stand-in's
# root CA (003_PCAgentForSCV7000/Config/AwsRootCA1.pem, see stubs/cloud). Run as root.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-complete firebird3.0-server-core firebird3.0-common libfbclient2 xvfb libgdiplus \
    ca-certificates ca-certificates-mono openssl
grep -q 'dll="fbclient.dll"' /etc/mono/config ||
    sed -i 's#</configuration>#\t<dllmap dll="fbclient.dll" target="libfbclient.so.2"/>\n</configuration>#' /etc/mono/config
sed -i 's/^#\?ServerMode = .*/ServerMode = SuperClassic/' /etc/firebird/3.0/firebird.conf
# The CA goes into the system store, from which ca-certificates-mono's hook (cert-sync) fills Mono's
# store: a cert-sync of the system bundle drops from Mono's store what the bundle lacks.
openssl x509 -in "$(dirname "$0")/../003_PCAgentForSCV7000/Config/AwsRootCA1.pem" \
    -out /usr/local/share/ca-certificates/pcagent-cloud-stand-in.crt
update-ca-certificates
cert-sync --quiet /etc/ssl/certs/ca-certificates.crt
