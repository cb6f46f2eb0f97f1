#!/usr/bin/env bash
# Stand-in for the host program's registry settings: builds the window, then writes the settings
# (stubs/StoredSettings.cs) into Mono's registry under the key that frmMain.REG_KEY names.
# DB_HOST, DB_NAME, DB_USER and DB_PASS override the defaults, as in stubs/db.sh.
set -eu
here=$(cd "$(dirname "$0")/.." && pwd)
bin="$here/src/CCLotReport/bin/Debug/net48"
dotnet build "$here/src/CCLotReport/CCLotReport.csproj" -v q -nologo >/dev/null
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
mcs -nologo -r:System.Windows.Forms -r:"$bin/CCLotReport.exe" -out:"$tmp/settings.exe" "$here/stubs/StoredSettings.cs"
MONO_PATH="$bin" mono "$tmp/settings.exe"
