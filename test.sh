#!/usr/bin/env bash
# Runs the tests: starts everything with start.sh, runs the test project (which calls the program over
# HTTP), then stops what start.sh started, by process id.
set -uo pipefail
cd "$(dirname "$0")"
trap 'kill $(cat .run/pids 2>/dev/null) 2>/dev/null; rm -f .run/pids' EXIT
./start.sh || exit 1
dotnet test tests/PLCCWebAPI.Tests 2>&1 | tee .run/test.log
status=${PIPESTATUS[0]}
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\),.*/\2 passed, \1 failed/p' .run/test.log
exit $status
