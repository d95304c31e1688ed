#!/bin/sh
# Stands in for Windows' control panel, control.exe (the firewall page the program offers).
# Under Mono Environment.SystemDirectory is empty, so Process.Start looks control.exe up on PATH:
# stubs/run.sh and the tests link that name to this script in a scratch directory first on PATH.
# It appends its arguments to ${CONTROL_PANEL_LOG:-/tmp/control-panel.log}.
echo "$*" >> "${CONTROL_PANEL_LOG:-/tmp/control-panel.log}"
