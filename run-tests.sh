#!/bin/bash
# Builds every part of the solution and runs every test project under Mono (WinForms under Xvfb).
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Vision.sln -nologo -v q -clp:ErrorsOnly
RUNNER="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)"
TESTS="$(sed -n 's/.*"tests\\\([^\\]*\)\\.*/bin\/\1\/\1.dll/p' Vision.sln)"
# The IFilter stand-in's filters, installed on the machine for every program that indexes.
mono bin/IFilter/IFilter.exe
# The archive database (MariaDB standing in for SQL Server), created empty from the schema.
service mariadb status >/dev/null 2>&1 || service mariadb start >/dev/null
bash Vision.Tiers.Data/db/create.sh
# The Active Directory stand-in that the directory tests and programs reach.
stubs/Directory/start.sh >/dev/null
# Each test project in a runtime of its own, so that one project's leftovers (threads, finalizers,
# settings caches) don't reach the next.
set +e
status=0
: > /tmp/xunit.out
for tests in $TESTS; do
    xvfb-run -a mono "$RUNNER" "$tests" -noshadow -parallel none | tee -a /tmp/xunit.out
    [ "${PIPESTATUS[0]}" = 0 ] || status=1
done
set -e
sed -n 's/.*Total: *\([0-9]*\), Errors: *\([0-9]*\), Failed: *\([0-9]*\), Skipped: *\([0-9]*\).*/\1 \2 \3 \4/p' /tmp/xunit.out |
    awk '{ t += $1; f += $2 + $3; s += $4 } END { printf "%d passed, %d failed, %d skipped\n", t - f - s, f, s }'
exit $status
