#!/usr/bin/env bash
# One entry point for this checkout:
#   bash build.sh test    install what is missing, build everything, run the tests
#   bash build.sh build   install what is missing and build everything
#   bash build.sh example NAME   build and run examples/NAME against the device file
#   bash build.sh start   build when needed and start the RENBEVO Agent
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
CONFIG=Release

deps() {
    local packages="mono-devel libmono-system-windows-forms4.0-cil libmono-i18n4.0-all xvfb xauth gcc"
    local missing="" p
    for p in $packages; do
        dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
    done
    if [ -n "$missing" ]; then
        apt-get update -q
        DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends $missing
    fi
}

# The device stand-in: one shared library, linked under every name the programs import, so that
# all of them share one state.
STUB_NAMES="WinSCard DalnoTroControl ElyMRTD ElyMRTDCom RDNIDLib RDNIDLibZD"

stub() {
    mkdir -p "$ROOT/stubs/bin"
    gcc -shared -fPIC -O2 -Wall -o "$ROOT/stubs/bin/libdevices.so" "$ROOT"/stubs/*.c -lpthread
}

install_stub() {
    local dir=$1 name
    cp --remove-destination "$ROOT/stubs/bin/libdevices.so" "$dir/"
    for name in $STUB_NAMES; do ln -sf libdevices.so "$dir/lib$name.so"; done
}

build() {
    deps
    stub
    dotnet build "$ROOT/tests/Tests.csproj" -c $CONFIG -nologo -v q
    install_stub "$ROOT/tests/bin/$CONFIG/net48"
    install_stub "$ROOT/001_RENBEVO/bin/$CONFIG/net48"
    local example
    for example in "$ROOT"/examples/*/; do
        dotnet build "$example" -c $CONFIG -nologo -v q
        install_stub "$example/bin/$CONFIG/net48"
    done
}

example() {
    build >/dev/null
    export RENBEVO_DEVICE_FILE=${RENBEVO_DEVICE_FILE:-$ROOT/stubs/devices.txt}
    mono "$ROOT/examples/$1/bin/$CONFIG/net48/$1.exe"
}

# The libraries' tests and the agent's run in two processes, since the agent keeps threads that
# watch the device file. Both run from the tests' folder, which is the agent's startup path there,
# with a home of their own (settings, registry).
run_tests() {
    build
    local bin="$ROOT/tests/bin/$CONFIG/net48" packages log rc=0 passed=0 failed=0 part line
    packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
    cp -n "$packages"/xunit.runner.console/2.9.3/tools/net48/* "$bin/"
    export HOME="$ROOT/tests/bin/home"
    rm -rf "$HOME"
    agent_environment
    log=$(mktemp)
    for part in "-notrait Part=Agent" "-trait Part=Agent"; do
        xvfb-run -a mono "$bin/xunit.console.exe" "$bin/Tests.dll" -noshadow -noappdomain $part 2>&1 | tee "$log" || rc=1
        # The runner closes with "Total: N, Errors: N, Failed: N, Skipped: N".
        line=$(grep -E "Total: [0-9]+" "$log" | tail -n 1 || true)
        if [ -z "$line" ]; then failed=$((failed + 1)); rc=1; continue; fi
        local total=0 errors=0 failures=0 skipped=0 field
        for field in Total Errors Failed Skipped; do
            local value
            value=$(grep -oE "$field: [0-9]+" <<<"$line" | grep -oE "[0-9]+" || echo 0)
            case $field in Total) total=$value ;; Errors) errors=$value ;; Failed) failures=$value ;; Skipped) skipped=$value ;; esac
        done
        passed=$((passed + total - failures - skipped))
        failed=$((failed + failures + errors))
    done
    rm -f "$log"
    echo "$passed passed, $failed failed"
    return $rc
}

# The code joins paths with backslashes, and Windows always has the Run key that auto start uses.
agent_environment() {
    export MONO_IOMAP=all
    mkdir -p "$HOME/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run"
}

start() {
    local out="$ROOT/001_RENBEVO/bin/$CONFIG/net48"
    if [ ! -f "$out/RENBEVO.exe" ] || [ -n "$(find "$ROOT"/00* "$ROOT/stubs" -newer "$out/RENBEVO.exe" -type f -not -path '*/bin/*' -not -path '*/obj/*' | head -n 1)" ]; then
        build >/dev/null
    fi
    # Without RENBEVO_DEVICE_FILE the agent reads a copy of the sample beside RENBEVO.exe.
    if [ -z "${RENBEVO_DEVICE_FILE:-}" ]; then
        [ -f "$out/devices.txt" ] || cp "$ROOT/stubs/devices.txt" "$ROOT/stubs/face.png" "$out/"
        export RENBEVO_DEVICE_FILE="$out/devices.txt"
    fi
    agent_environment
    cd "$out"
    [ -f RENBEVO_Agent.ini ] || mono RENBEVO.exe /addini
    if [ -n "${DISPLAY:-}" ]; then exec mono RENBEVO.exe; else exec xvfb-run -a mono RENBEVO.exe; fi
}

case "${1:-test}" in
    deps) deps ;;
    build) build ;;
    test) run_tests ;;
    example) example "$2" ;;
    start) start ;;
    *) echo "usage: bash build.sh [deps|build|test|example NAME|start]" >&2; exit 2 ;;
esac
