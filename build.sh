#!/usr/bin/env bash
# Builds every project into bin/; "./build.sh test" also runs all tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"

dotnet build dfsSharp.slnx -nologo -v:q

if [ "${1:-}" = "test" ]; then
	XUNIT="$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)"
	cd bin
	set +e
	# The tests run in an app domain of their own, which reads their settings from dfsSharp.Tests.dll.config.
	# SMB paths (\\machine\share) reach the network stand-in's share folders through MONO_IOMAP (see README).
	MONO_IOMAP=all mono "$XUNIT" dfsSharp.Tests.dll -noshadow -parallel none -xml ../bin/test-results.xml | tee ../bin/test-output.txt
	RC=${PIPESTATUS[0]}
	set -e
	SUMMARY=$(grep -E 'Total: [0-9]+' ../bin/test-output.txt | tail -1)
	TOTAL=$(echo "$SUMMARY" | sed -E 's/.*Total: ([0-9]+).*/\1/')
	FAILED=$(echo "$SUMMARY" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
	ERRORS=$(echo "$SUMMARY" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
	SKIPPED=$(echo "$SUMMARY" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
	if [ -z "$SUMMARY" ]; then TOTAL=0; FAILED=1; ERRORS=0; SKIPPED=0; fi
	echo "$((TOTAL - FAILED - SKIPPED)) passed, $((FAILED + ERRORS)) failed"
	exit $RC
fi
