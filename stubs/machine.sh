#!/bin/bash
# Lays out a stand-in Windows machine folder (README, "The stand-ins"): stubs/machine.sh DIR makes
# DIR with System32/ linking to the tool stand-ins of stubs/tools, and the disk files
# \\.\PhysicalDrive1 (32 GB) and \\.\PhysicalDrive2 (8 GB), sparse, unless they exist.
set -e
dir="${1:?usage: machine.sh DIR}"
tools="$(cd "$(dirname "$0")/tools" && pwd)"
mkdir -p "$dir/System32"
ln -sfn "$tools/diskpart.exe" "$dir/System32/diskpart.exe"
ln -sfn "$tools/dism.exe" "$dir/System32/dism.exe"
ln -sfn "$tools/bcdboot.exe" "$dir/System32/bcdboot.exe"
ln -sfn "$tools/bcdedit.exe" "$dir/System32/bcdedit.exe"
[ -e "$dir/\\\\.\\PhysicalDrive1" ] || truncate -s 32G "$dir/\\\\.\\PhysicalDrive1"
[ -e "$dir/\\\\.\\PhysicalDrive2" ] || truncate -s 8G "$dir/\\\\.\\PhysicalDrive2"
