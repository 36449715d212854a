#!/bin/sh
# Registers this folder as an installed "Hugin" in Mono's registry (the current user's uninstall
# entries), where InstalledPrograms and HuginUtils.whereIsHuginInstalled look for it.
dir=$(cd "$(dirname "$0")" && pwd)
key="$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/uninstall/hugin-standin"
mkdir -p "$key"
printf '<values>\n<value name="DisplayName"\ntype="string">Hugin (Debian tools)</value>\n<value name="InstallLocation"\ntype="string">%s</value>\n</values>\n' "$dir" > "$key/values.xml"
