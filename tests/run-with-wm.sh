#!/usr/bin/env bash
# Runs a command on the X display with a window manager (openbox), which focus and minimise need.
openbox >/dev/null 2>&1 &
wm=$!
sleep 1
"$@"
status=$?
kill "$wm" 2>/dev/null
exit "$status"
