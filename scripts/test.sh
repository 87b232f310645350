#!/usr/bin/env bash
# Builds all, starts the stand-ins and the service (scripts/start.sh), runs every test under Mono,
# stops them again, and ends with a line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
bash scripts/start.sh || exit 1
BIN=tests/bin/Debug/net48
# the tests' own settings, as PDAServer writes them (DBConfig beside the test assembly's folder)
(cd $BIN && MONO_IOMAP=all mono PDAServer.exe "127.0.0.1,${PDA_SQL_PORT:-14330}" sa 'PdaSa#2026' >/dev/null)
MONO_IOMAP=all mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe $BIN/Tests.dll -xml .run/tests.xml
rc=$?
bash scripts/stop.sh
python3 - <<'PY'
import xml.etree.ElementTree as E
a = E.parse('.run/tests.xml').getroot().find('assembly')
print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed, {a.get('skipped')} skipped")
PY
exit $rc
