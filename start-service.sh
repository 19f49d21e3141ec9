#!/usr/bin/env bash
# Starts LoginManagerService the way it runs here: the SQL Server and EUslugi stand-ins, the web-server
# plug-in copied into SHWS/, then mono-service in the foreground. Ctrl+C (or SIGTERM to this script)
# stops the service through OnStop and then the stand-ins. Build first: dotnet build Security.sln
set -u
cd "$(dirname "$0")"
dane=${SECURITY_DATA:-/tmp/security-sql}
bin=LoginManagerService/bin/Debug/net48
export MONO_IOMAP=all
mono stubs/SqlServerStandIn/bin/Debug/net48/SqlServerStandIn.exe 14330 "$dane" InfraSecurity & sql=$!
mono stubs/EUslugi/bin/Debug/net48/EUslugi.exe 14332 stubs/EUslugi/bin/Debug/net48/wersje.txt & eu=$!
cp stubs/SelfHostedWebServer/bin/Debug/net48/SelfHostedWebServer.dll "$bin/SHWS/"
sleep 2
rm -f /tmp/LoginManagerService.lock
(cd "$bin" && exec mono-service --no-daemon -l:/tmp/LoginManagerService.lock LoginManagerService.exe) & svc=$!
trap 'kill -TERM $svc 2>/dev/null' INT TERM
wait $svc; wait $svc 2>/dev/null
kill $sql $eu 2>/dev/null
