#!/usr/bin/env bash
# Starts the database, the stand-ins and the program on http://127.0.0.1:5000 (README's start command).
set -euo pipefail
cd "$(dirname "$0")"
bash web/Database/setup.sh
bash stubs/start.sh
exec dotnet run --project web/WelmeVex.Platform.Web.csproj --urls http://127.0.0.1:5000
