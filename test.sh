#!/usr/bin/env bash
# Installs what is missing, builds everything and runs the tests, with Azurite serving blob
# storage on 127.0.0.1:10000, the registry in a temporary folder and an X display (Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
need=""
command -v mono >/dev/null && command -v mono-service >/dev/null && command -v xvfb-run >/dev/null && command -v xauth >/dev/null || need="mono-complete mono-4.0-service xvfb xauth"
command -v npm >/dev/null || need="$need nodejs npm"
if [ -n "$need" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need
fi
npm install --no-audit --no-fund
dotnet build FileSure.slnx
export MONO_REGISTRY_PATH=$(mktemp -d) MONO_IOMAP=all
node_modules/.bin/azurite-blob --location "$(mktemp -d)" --blobHost 127.0.0.1 --silent &
trap "kill -9 $!" EXIT
for i in $(seq 30); do (exec 3<>/dev/tcp/127.0.0.1/10000) 2>/dev/null && break; sleep 1; done
xvfb-run -a mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll
