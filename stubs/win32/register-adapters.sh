#!/usr/bin/env bash
# Stand-in for the part of Windows' network adapter setup that HWHelper's GetMacAddressByNIF reads. When
# Windows installs an adapter it writes
#   HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\ID\Connection
# with its PnpInstanceID; Mono's registry has none. For each adapter in /sys/class/net whose device
# sits on a PCI bus, this writes that key into Mono's registry (/etc/mono/registry, key folders in
# lower case), the adapter's name as its id, as Mono gives it, and PnpInstanceID in the form of the
# PowerShell stand-in's PnPDeviceID: PCI\VEN_vvvv&DEV_dddd\slot. Run it as root.
set -euo pipefail
class=/etc/mono/registry/LocalMachine/system/currentcontrolset/control/network/{4d36e972-e325-11ce-bfc1-08002be10318}
for net in /sys/class/net/*; do
  [ -e "$net/device" ] || continue
  dir=$(readlink -f "$net/device")
  while [[ $dir == /sys/devices/* ]] && [ "$(basename "$(readlink -f "$dir/subsystem")")" != pci ]; do
    dir=$(dirname "$dir")
  done
  [[ $dir == /sys/devices/* ]] || continue
  id() { cut -c3- "$dir/$1" | tr a-f A-F; }
  key=$class/$(basename "$net")/connection
  mkdir -p "$key"
  printf '<values>\n<value name="PnpInstanceID"\ntype="string">PCI\\VEN_%s&amp;DEV_%s\\%s</value>\n</values>\n' \
    "$(id vendor)" "$(id device)" "$(basename "$dir")" >"$key/values.xml"
done
