#!/bin/bash
# Builds the program, then runs it as a user would: the dump of tests/model.txt, and the mistakes
# that it reports by exit code.
cd "$(dirname "$0")/.." || exit 1
dotnet build src/Program.csproj -nologo -v q || exit 1
export MONO_IOMAP=all
passed=0 failed=0
check() { # what, expected, got
  if [ "$2" = "$3" ]; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL $1: expected '$2', got '$3'"; fi
}
run() { mono src/bin/Debug/net48/Program.exe "$@" > /dev/null; echo $?; }
out=$(mktemp -d) bad=$(mktemp)

check "dump exit code" 0 "$(run tests/model.txt "$out")"
check "dump files" "$(seq -f '6F1A2B3C-%04g-4D5E-8F90-A1B2C3D4E5F6.png' 4)" "$(cd "$out" && LC_ALL=C ls)"
check "dump images are PNG" PNG "$(for f in "$out"/*; do head -c 4 "$f" | tail -c 3; echo; done | sort -u)"

echo "no model here" > "$bad"
check "wrong argument count" 1 "$(run tests/model.txt)"
check "missing file" 2 "$(run "$out/none.txt" "$out")"
check "missing folder" 3 "$(run tests/model.txt "$out/none")"
check "no model" 4 "$(run "$bad" "$out")"

rm -rf "$out" "$bad"
echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
