#!/usr/bin/env bash
# Builds everything, starts the stand-ins (stubs/hosts.sh) on the database scoreboard_test, runs
# the tests under Mono and stops the stand-ins again.
set -eu
cd "$(dirname "$0")/.."
dotnet build
bash stubs/hosts.sh stop
rm -rf /tmp/scoreboard/maildir /tmp/scoreboard/eventlog
trap 'bash stubs/hosts.sh stop' EXIT
SCOREBOARD_DB=scoreboard_test bash stubs/hosts.sh start db web smtp
export MONO_EVENTLOG_TYPE=local:/tmp/scoreboard/eventlog
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
    tests/bin/Debug/net48/Scoreboard.SystemMonitor.Tests.dll "$@"
