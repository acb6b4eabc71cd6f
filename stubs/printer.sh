#!/usr/bin/env bash
# Printer stand-in. The program prints through the system's printers, and no printer device can be
# had here, so Debian's cups with printer-driver-cups-pdf stands in for one: this script starts
# cupsd when it isn't running and adds a cups-pdf printer named PDF as the default. What is printed
# lands as a PDF file in $HOME/PDF. Run it (as root) before starting the program to print.
set -eu
if lpstat -r | grep -q "not running"; then
  cupsd
  for _ in $(seq 1 50); do
    lpstat -r | grep -q "not running" || break
    sleep 0.2
  done
fi
lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpadmin -d PDF
