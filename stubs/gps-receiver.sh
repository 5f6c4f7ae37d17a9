#!/usr/bin/env bash
# Stand-in for a GPS receiver on a serial port, a device this machine lacks: makes a FIFO at PORT
# and plays the NMEA sentences of NMEA_FILE into it, pausing a second after each $GPGGA line, as a
# receiver does at 1 Hz. Set the program's port to PORT in its Setup dialog.
set -euo pipefail
[ $# -eq 2 ] || { echo "usage: $0 NMEA_FILE PORT" >&2; exit 2; }
[ -p "$2" ] || mkfifo "$2"
exec 3>"$2"
while IFS= read -r line; do
  printf '%s\r\n' "$line" >&3
  case "$line" in '$GPGGA'*) sleep 1 ;; esac
done < "$1"
