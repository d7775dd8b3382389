#!/usr/bin/env bash
# Stand-in for the image editor's installer (a host program, not rebuilt here): registers the editor
# stand-in, stubs/Interop.Photoshop, as one installed version, the way an installed editor would:
# HKEY_CLASSES_ROOT\Photoshop.Application.VERSION\CLSID and \CurVer name a class whose LocalServer32
# is the editor's file followed by its automation switch. Mono keeps that hive as files, a folder per
# key in lower case with the key's values in values.xml, under $MONO_REGISTRY_PATH/ClassesRoot
# (/etc/mono/registry when unset).
# Usage: stubs/register-editor.sh VERSION [EDITOR_FILE]   (12 for the CS5 wrapper)
set -e
version=${1:?usage: $0 VERSION [EDITOR_FILE]}
editor=$(realpath "${2:-$(dirname "$0")/../SmartObjectsUpdater/bin/Debug/net48/Interop.Photoshop.dll}")
[ -f "$editor" ] || { echo "$editor: no such file; build first" >&2; exit 1; }
clsid="{6dd1b8f0-5e7a-4c1e-9a5b-0000000000$(printf %02d "$version")}"
root=${MONO_REGISTRY_PATH:-/etc/mono/registry}/ClassesRoot

default_value() {
    mkdir -p "$1"
    printf '<values>\n<value name=""\ntype="string">%s</value>\n</values>\n' "$2" > "$1/values.xml"
}

default_value "$root/photoshop.application.$version/clsid" "$clsid"
default_value "$root/photoshop.application.$version/curver" "$clsid"
default_value "$root/clsid/$clsid/localserver32" "$editor /automation"
echo "registered version $version: $editor"
