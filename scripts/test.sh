#!/usr/bin/env bash
# Builds all, starts the stand-ins and the service (scripts/start.sh), runs the tests under Mono
# (extra arguments go to the xunit runner, e.g. -class Tests.ServiceTests), stops them again, and
# ends with a line "N passed, N failed". PDA_RUN and the PDA_*_PORT variables as in start.sh.
set -uo pipefail
cd "$(dirname "$0")/.."
RUN=${PDA_RUN:-$PWD/.run}
bash scripts/start.sh || exit 1
# the test assembly runs from the run folder, beside the settings start.sh wrote through PDAServer
rm -rf "$RUN/tests" && mkdir -p "$RUN/tests" && cp -r tests/bin/Debug/net48 "$RUN/root/ini" "$RUN/tests/"
PDA_URL=http://127.0.0.1:${PDA_HTTP_PORT:-8088}/PDAService.asmx PDA_OUTBOX=$RUN/outbox MONO_IOMAP=all \
  mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe "$RUN/tests/net48/Tests.dll" -xml "$RUN/tests.xml" "$@"
rc=$?
bash scripts/stop.sh
python3 - "$RUN/tests.xml" <<'PY'
import sys, xml.etree.ElementTree as E
a = E.parse(sys.argv[1]).getroot().find('assembly')
print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
exit $rc
