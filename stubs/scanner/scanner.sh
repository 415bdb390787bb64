#!/bin/sh
# Stand-in for the terminal's barcode scanner, on the standard UART (CE port COM3:). Each barcode
# typed on a line is sent as the scanner sends it: its digits, then CR LF. The argument is the
# device end of a socat pty pair whose other end WIC_COM3 names (see the README).
exec 3>"$1"
while IFS= read -r code; do
    printf '%s\r\n' "$code" >&3
done
