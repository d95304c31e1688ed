#!/bin/sh
# Stands in for the desktop's URL opener (the browser that shows the panel's web page).
# Mono 6.8 does not run xdg-open for Process.Start("http://host"): it runs a program found on PATH under
# the URL's own name, <dir>/http:/host (the kernel folds the double slash), with $0 = <dir>/http://host.
# stubs/run.sh and the tests link such names to this script in a scratch directory first on PATH.
# It appends the URL to ${URL_OPENER_LOG:-/tmp/url-opener.log}.
echo "http:${0##*/http:}" >> "${URL_OPENER_LOG:-/tmp/url-opener.log}"
