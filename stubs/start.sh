#!/usr/bin/env bash
# Starts the stand-in servers of stubs/ in the background (none yet).
set -euo pipefail
