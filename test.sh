#!/usr/bin/env bash
# Builds everything and runs all tests; exits with the tests' result.
set -u
cd "$(dirname "$0")"
dotnet build example || exit 1

# stubs/kernel32.c stands in for Windows's kernel32 (IniUtility, FolderString).
mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/libkernel32.so stubs/kernel32.c || exit 1
export LD_LIBRARY_PATH="$PWD/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

# SMTP server for SendEmail: sender@mail.example sends through smtp.mail.example:25, here.
grep -q " smtp.mail.example$" /etc/hosts || echo "127.0.0.1 smtp.mail.example" >> /etc/hosts
export IXMEBEX_TEST_MAILDIR="$(mktemp -d)/maildir"
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:25 -c aiosmtpd.handlers.Mailbox "$IXMEBEX_TEST_MAILDIR" &
smtpd=$!
trap 'kill $smtpd 2>/dev/null; rm -rf "$(dirname "$IXMEBEX_TEST_MAILDIR")"' EXIT
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/25) 2>/dev/null && break; sleep 0.2; done

dotnet test tests "$@"
