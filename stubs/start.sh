#!/usr/bin/env bash
# Starts VeldaRix as a user would, on the stand-in Windows machine (README): builds the program when it
# is not built, lays out the machine folder (stubs/machine.sh) and makes it the working directory, starts
# the stand-in server for the project site and GitHub's releases and points the program at it, then runs
# the program with mono on the current display, or on a virtual one when there is none.
#   VELDARIX_HOME  where the machine/, site/ and releases/ folders live (default ~/veldarix)
#   VELDARIX_PORT  the stand-in server's port on 127.0.0.1 (default 8123)
set -euo pipefail
repo="$(cd "$(dirname "$0")/.." && pwd)"
home="${VELDARIX_HOME:-$HOME/veldarix}"
port="${VELDARIX_PORT:-8123}"
exe="$repo/VeldaRix/bin/Debug/net48/VeldaRix.exe"

[ -f "$exe" ] || dotnet build "$repo/VeldaRix.slnx" -nologo -v q
bash "$repo/stubs/machine.sh" "$home/machine"
mkdir -p "$home/site/dldserv/veldarix" "$home/releases"

mono "$repo/stubs/StandInServer/bin/Debug/net48/StandInServer.exe" "$port" "$home/site" "$home/releases" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
export VELDARIX_SITE_ADDRESS="http://127.0.0.1:$port/"
export VELDARIX_GITHUB_API_ADDRESS="http://127.0.0.1:$port/"
export MONO_REGISTRY_PATH="$home/machine/registry"
# Mono gives the C locale no culture, which the language choice needs.
case "${LC_ALL:-${LANG:-C}}" in C|C.*|POSIX) export LANG=en_US.UTF-8; unset LC_ALL ;; esac

cd "$home/machine"
if [ -n "${DISPLAY:-}" ]; then
    mono "$exe"
else
    xvfb-run -a -s "-screen 0 1024x768x24" mono "$exe"
fi
