#!/usr/bin/env bash
# Builds everything and runs the tests on fresh databases (README's test command).
set -euo pipefail
cd "$(dirname "$0")"
bash web/Database/setup.sh --reset
bash stubs/start.sh
dotnet test WelmeVex.Platform.slnx
