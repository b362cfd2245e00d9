# Shared by the stand-ins of Windows' diskpart, dism, bcdboot and bcdedit (stubs/tools/*.exe): the
# stand-in machine of README, "The stand-ins". The working directory is the machine; disk N is the
# raw image file "\\.\PhysicalDriveN" (partition table written with sfdisk), partition K keeps its
# files in the folder "\\.\PhysicalDriveN.partK", and drive letter X is the entry "X:\" (a relative
# link to a partition folder, or a folder).
import json
import os
import shutil
import subprocess
import sys

SECTOR = 512
MIB = 1024 * 1024
SFDISK = shutil.which("sfdisk") or "/usr/sbin/sfdisk"
ALIGN = MIB // SECTOR


class ToolError(Exception):
    pass


def log(tool, args, lines=()):
    with open("tools.log", "a") as f:
        f.write(" ".join([tool] + list(args)) + "\n")
        for line in lines:
            f.write("    " + line + "\n")


def disk_path(n):
    return "\\\\.\\PhysicalDrive%d" % n


def part_folder(n, k):
    return disk_path(n) + ".part%d" % k


def letter_entry(letter):
    return letter.upper() + ":\\"


def read_table(n):
    """The disk's partition table as (label, id, partitions in disk order); label None if there is none."""
    r = subprocess.run([SFDISK, "-J", disk_path(n)], capture_output=True, text=True)
    if r.returncode != 0:
        return None, None, []
    t = json.loads(r.stdout)["partitiontable"]
    parts = sorted(t.get("partitions", []), key=lambda p: p["start"])
    return t["label"], t.get("id"), parts


def write_table(n, label, label_id, parts):
    """Writes the whole table from the model, partitions numbered in disk order."""
    lines = ["label: " + label, "unit: sectors"]
    if label_id:
        lines.append("label-id: " + label_id)
    for p in sorted(parts, key=lambda p: p["start"]):
        line = "start=%d, size=%d, type=%s" % (p["start"], p["size"], p["type"])
        if p.get("uuid"):
            line += ", uuid=" + p["uuid"]
        if p.get("name"):
            line += ', name="%s"' % p["name"]
        if p.get("attrs"):
            line += ', attrs="%s"' % p["attrs"]
        if p.get("bootable"):
            line += ", bootable"
        lines.append(line)
    sfdisk(n, "\n".join(lines) + "\n")


def sfdisk(n, script):
    r = subprocess.run([SFDISK, "-q", "--no-reread", "--no-tell-kernel", "--wipe", "never",
                        "--wipe-partitions", "never", disk_path(n)],
                       input=script, capture_output=True, text=True)
    if r.returncode != 0:
        raise ToolError("sfdisk failed: " + r.stderr.strip())


def last_usable_lba(n, label):
    total = os.path.getsize(disk_path(n)) // SECTOR
    return total - 34 if label == "gpt" else total - 1


def zero_ends(n):
    """Zeroes the first and last MiB, as a clean does, so no old table is left."""
    size = os.path.getsize(disk_path(n))
    with open(disk_path(n), "r+b") as f:
        for pos in (0, max(0, size - MIB)):
            f.seek(pos)
            f.write(bytes(min(MIB, size)))


def write_boot_sector(n, start_lba, oem, data=None):
    """Writes a minimal boot sector (or the given 512 bytes) at the partition's first sector."""
    if data is None:
        b = bytearray(SECTOR)
        b[3:11] = oem.encode("ascii")
        b[0x0B:0x0D] = SECTOR.to_bytes(2, "little")
        b[0x1C:0x20] = start_lba.to_bytes(4, "little")
        b[510:512] = b"\x55\xaa"
        data = bytes(b)
    with open(disk_path(n), "r+b") as f:
        f.seek(start_lba * SECTOR)
        f.write(data)


def letters():
    """Drive letter -> its entry's target (link target or the folder itself)."""
    result = {}
    for name in os.listdir("."):
        if len(name) == 3 and name.endswith(":\\") and name[0].isalpha():
            result[name[0].upper()] = os.readlink(name) if os.path.islink(name) else name
    return result


def drop_disk_folders(n):
    """Removes disk N's partition folders and the letters that point at them."""
    prefix = disk_path(n) + ".part"
    for letter, target in letters().items():
        if target.startswith(prefix):
            os.remove(letter_entry(letter))
    for name in os.listdir("."):
        if name.startswith(prefix):
            shutil.rmtree(name)


def settle(letter):
    """Moves the working-directory entries named "X:\\..." into drive X's folder."""
    drive = letter_entry(letter)
    if not os.path.isdir(drive):
        return
    for name in sorted(os.listdir(".")):
        if len(name) > 3 and name[0].upper() == letter.upper() and name[1:3] == ":\\":
            rel = [p for p in name[3:].split("\\") if p]
            if rel:
                move_into(name, os.path.join(drive, *rel))


def move_into(src, dest):
    if os.path.isdir(src) and not os.path.islink(src) and os.path.isdir(dest):
        for child in os.listdir(src):
            move_into(os.path.join(src, child), os.path.join(dest, child))
        os.rmdir(src)
        return
    os.makedirs(os.path.dirname(dest) or ".", exist_ok=True)
    if os.path.isdir(dest) and not os.path.islink(dest):
        shutil.rmtree(dest)
    os.replace(src, dest)


def resolve(folder, mangled):
    """Finds the path under folder whose names, joined without separators, equal mangled
    (case-insensitive, as Windows compares names), e.g. "EFIMicrosoftBootBCD"."""
    if mangled == "":
        return folder
    for name in sorted(os.listdir(folder)):
        if mangled.lower().startswith(name.lower()):
            path = os.path.join(folder, name)
            rest = mangled[len(name):]
            if rest == "":
                return path
            if os.path.isdir(path):
                found = resolve(path, rest)
                if found:
                    return found
    return None


def fail(message, code=1):
    print(message)
    sys.exit(code)
