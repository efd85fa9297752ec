#!/bin/sh
# Builds the site's library and the tests, and runs the tests (MariaDB running and the database made: db/setup.sh).
set -e
cd "$(dirname "$0")"
./build.sh
dotnet build tests/NonEmployee.Tests/NonEmployee.Tests.csproj -nologo -v q
mono "$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/NonEmployee.Tests/bin/NonEmployee.Tests.dll "$@"
