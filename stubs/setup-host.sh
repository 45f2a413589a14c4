#!/usr/bin/env bash
# Host setup for running the kit on Debian with Mono (stands in for the Windows machine it was
# written for): installs Mono, Firebird and Xvfb, lets Mono load "fbclient.dll" as libfbclient.so.2
# and lets two processes share one Firebird database file. Run as root.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive
apt-get update
apt-get install -y mono-complete firebird3.0-server-core firebird3.0-common libfbclient2 xvfb libgdiplus
grep -q 'dll="fbclient.dll"' /etc/mono/config ||
    sed -i 's#</configuration>#\t<dllmap dll="fbclient.dll" target="libfbclient.so.2"/>\n</configuration>#' /etc/mono/config
sed -i 's/^#\?ServerMode = .*/ServerMode = SuperClassic/' /etc/firebird/3.0/firebird.conf
