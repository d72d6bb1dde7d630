#!/usr/bin/env bash
# Builds everything and runs all tests; exits with the tests' result.
set -u
cd "$(dirname "$0")"
dotnet build example || exit 1
dotnet build stubs/SqlServer || exit 1

# stubs/kernel32.c stands in for Windows's kernel32 (IniUtility, FolderString).
mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/libkernel32.so stubs/kernel32.c || exit 1
export LD_LIBRARY_PATH="$PWD/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

work=$(mktemp -d)
pids=()
trap 'kill "${pids[@]}" 2>/dev/null; rm -rf "$work"' EXIT
wait_port() { for i in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/$1) 2>/dev/null && return; sleep 0.2; done; }

# SMTP server for SendEmail: sender@mail.example sends through smtp.mail.example:25, here.
grep -q " smtp.mail.example$" /etc/hosts || echo "127.0.0.1 smtp.mail.example" >> /etc/hosts
export IXMEBEX_TEST_MAILDIR="$work/maildir"
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$IXMEBEX_TEST_MAILDIR" &
pids+=($!)
wait_port 25

# stubs/SqlServer stands in for SQL Server (SqlClientHelper) on 127.0.0.1:1433.
mono stubs/SqlServer/bin/Debug/net48/SqlServer.exe "$work/sqlserver" &
pids+=($!)
wait_port 1433

dotnet test tests "$@"
