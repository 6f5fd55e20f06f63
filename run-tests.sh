#!/bin/bash
# Builds every part of the solution and runs every test project under Mono (WinForms under Xvfb).
set -eo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Vision.sln -nologo -v q -clp:ErrorsOnly
RUNNER="$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48" -name xunit.console.exe)"
TESTS="$(sed -n 's/.*"tests\\\([^\\]*\)\\.*/bin\/\1\/\1.dll/p' Vision.sln)"
# The archive database (MariaDB standing in for SQL Server), created empty from the schema.
service mariadb status >/dev/null 2>&1 || service mariadb start >/dev/null
bash 025_VisionTiersData/db/create.sh
# The Active Directory stand-in that the directory tests and programs reach.
stubs/Directory/start.sh >/dev/null
set +e
xvfb-run -a mono "$RUNNER" $TESTS -noshadow -parallel none | tee /tmp/xunit.out
status=${PIPESTATUS[0]}
set -e
sed -n 's/.*Total: *\([0-9]*\), Errors: *\([0-9]*\), Failed: *\([0-9]*\), Skipped: *\([0-9]*\).*/\1 \2 \3 \4/p' /tmp/xunit.out |
    awk '{ t += $1; f += $2 + $3; s += $4 } END { printf "%d passed, %d failed, %d skipped\n", t - f - s, f, s }'
exit $status
