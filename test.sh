#!/usr/bin/env bash
# Builds the whole solution and runs every test project; the last line is "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v xvfb-run >/dev/null || need+=(xvfb)
command -v xauth >/dev/null || need+=(xauth)
[ -e /usr/lib/libgdiplus.so ] || [ -e /usr/lib/x86_64-linux-gnu/libgdiplus.so.0 ] || need+=(libgdiplus)
dpkg -s libsqlite3-mod-spatialite >/dev/null 2>&1 || need+=(libsqlite3-mod-spatialite)
command -v pano_trafo >/dev/null || need+=(hugin-tools)
command -v enblend >/dev/null || need+=(enblend)
command -v make >/dev/null || need+=(make)
command -v gcc >/dev/null || need+=(gcc)
command -v ffmpeg >/dev/null || need+=(ffmpeg)
[ -e /usr/lib/x86_64-linux-gnu/libturbojpeg.so.0 ] || need+=(libturbojpeg0)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
dotnet build Telviren.sln -nologo -v:q -clp:NoSummary
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
passed=0; failed=0; status=0
# One runner process per test class: the programs' plug-in scans load assemblies from their own
# folders, which under Mono must not meet another class's copies in one process.
for dir in tests/*/; do
  dll=$(ls "$dir"bin/Debug/*.Tests.dll)
  ns=$(basename "$dll" .dll)
  for class in $(grep -l '\[Fact\]\|\[Theory\]' "$dir"*.cs | xargs -n1 grep -m1 -oP '^    public (sealed )?class \K\w+'); do
    xml=$(mktemp)
    for try in 1 2; do
      # A runner that ends without a result (a hang or a crash under Mono) is tried once more.
      [ "$try" -eq 1 ] || echo "$class: the runner ended without a result; running the class again"
      MONO_IOMAP=all xvfb-run -a timeout -k 10 300 mono "$runner" "$dll" -noappdomain -parallel none -class "$ns.$class" -xml "$xml" && break
      [ -s "$xml" ] && { status=1; break; }
    done
    if [ -s "$xml" ]; then
      read -r p f < <(python3 -c "import sys,xml.etree.ElementTree as E;a=E.parse(sys.argv[1]).getroot().findall('assembly');print(sum(int(x.get('passed'))for x in a),sum(int(x.get('failed'))+int(x.get('errors',0))for x in a))" "$xml")
    else
      echo "$class: the runner ended without a result"; p=0; f=1
    fi
    passed=$((passed+p)); failed=$((failed+f)); rm -f "$xml"
  done
done
[ "$failed" -eq 0 ] || status=1
echo "$passed passed, $failed failed"
exit $status
