#!/usr/bin/env bash
# Builds everything and runs all tests; exits with the tests' result.
set -u
cd "$(dirname "$0")"
dotnet build example || exit 1

# stubs/kernel32.c stands in for Windows's kernel32 (IniUtility, FolderString).
mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/libkernel32.so stubs/kernel32.c || exit 1
export LD_LIBRARY_PATH="$PWD/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

dotnet test tests
