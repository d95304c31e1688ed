#!/bin/bash
# Starts ConfigCentral as a user would, against the panel stand-in, in a loopback-only network namespace (as root).
# Env: RUN_DISPLAY (default 5), STANDIN_LOG (default /tmp/panel-standin.log), URL_OPENER_LOG (default /tmp/url-opener.log),
# CONTROL_PANEL_LOG (default /tmp/control-panel.log).
set -e
cd "$(dirname "$0")/.."
[ "$1" = inner ] || exec unshare -n "$0" inner
ip link set lo up
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$links"' EXIT
# The URL opener and the control panel stand-ins, under the names Mono runs them by (see their files).
links=$(mktemp -d)
mkdir "$links/http:"
ln -s "$PWD/stubs/url-opener.sh" "$links/http:/127.0.0.1"
ln -s "$PWD/stubs/url-opener.sh" "$links/http:/127.0.0.1:80"
ln -s "$PWD/stubs/control-panel.sh" "$links/control.exe"
export DISPLAY=:${RUN_DISPLAY:-5} MONO_REGISTRY_PATH=$PWD/stubs/registry PATH=$links:$PATH MONO_IOMAP=all
Xvfb $DISPLAY -screen 0 1280x1024x24 &
mono stubs/PanelStandIn/bin/Debug/net48/PanelStandIn.exe --data stubs/PanelStandIn/data > "${STANDIN_LOG:-/tmp/panel-standin.log}" 2>&1 &
sleep 2
# The cloud URLs (settings in the program's config) point at the stand-in on this machine.
sed -i -e '/"GoogleApiUrl"/{n;s#<value>.*</value>#<value>http://127.0.0.1/cloud/signin</value>#}' \
       -e '/"LorrevioApiUrl"/{n;s#<value>.*</value>#<value>http://127.0.0.1/cloud/central/create</value>#}' src/bin/Debug/net48/ConfigCentral.exe.config
mono src/bin/Debug/net48/ConfigCentral.exe
