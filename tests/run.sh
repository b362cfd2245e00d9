#!/usr/bin/env bash
# Builds the whole project and runs its tests under a virtual display; prints "N passed, N failed".
# An argument runs only the test classes whose name contains it.
set -euo pipefail
cd "$(dirname "$0")/.."
# Mono gives the C locale no culture, which the language choice needs.
case "${LC_ALL:-${LANG:-C}}" in C|C.*|POSIX) export LANG=en_US.UTF-8; unset LC_ALL ;; esac
dotnet build VeldaRix.slnx -nologo -v q
xvfb-run -a -s "-screen 0 1024x768x24" mono tests/VeldaRix.Tests/bin/Debug/net48/VeldaRix.Tests.exe "$@"
