#!/usr/bin/env bash
# Builds each vendor library's stand-in into the folder given, under its DllImport name.
# Usage: build.sh <output folder>
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
out="${1:?output folder}"
mkdir -p "$out"
build() { # build <source> <DllImport name>
  local src="$here/$1" dst="$out/$2"
  if [[ ! -f "$dst" || "$src" -nt "$dst" || "$here/journal.h" -nt "$dst" ]]; then
    gcc -shared -fPIC -O1 -Wall -o "$dst" "$src"
  fi
}
build XSStreamPlayLib.c XSStreamPlayLib.dll
build XSUnitePlayLibd.c XSUnitePlayLibd.dll
build NVSSDKEngine.c NVSSDKEngine.dll
build XSControlClientDLL.c XSControlClientDLL.dll
build ClientVisDLL.c ClientVisDLL.dll
build HCNetSDK.c 'PlugIn\HKPlugin\HCNetSDK.dll'
build ARNET_SDK.c 'Plugin\GXXPlugin\ARNET_SDK.dll'
