#!/usr/bin/env bash
# Starts the service as its users run it, on this machine's stand-ins: stubs/SqlServer (SQL Server,
# data in run/data) and stubs/KunakCloud (the cloud API, serving stubs/KunakCloud/devices.json),
# then ZalleBex.exe under mono-service with a copy of its config that points at both, its event
# log in run/eventlog. Build first (dotnet build). `bash stubs/start.sh stop` stops it all.
set -eu
cd "$(dirname "$0")/.."
run=$PWD/run
sql_port=${SQL_PORT:-14333} cloud_port=${CLOUD_PORT:-18080}
user=operador password=demo-kunak

if [ "${1:-}" = stop ]; then
  for pid in "$run/service.lock" "$run/sqlserver.pid" "$run/kunakcloud.pid"; do
    [ -f "$pid" ] && kill "$(cat "$pid")" 2>/dev/null || true
    rm -f "$pid"
  done
  exit 0
fi

mkdir -p "$run/data" "$run/eventlog"
nohup dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$sql_port" "$run/data" > "$run/sqlserver.out" 2>&1 &
echo $! > "$run/sqlserver.pid"
nohup dotnet stubs/KunakCloud/bin/Debug/net10.0/KunakCloud.dll "$cloud_port" stubs/KunakCloud/devices.json "$user" "$password" > "$run/kunakcloud.out" 2>&1 &
echo $! > "$run/kunakcloud.pid"
for port in "$sql_port" "$cloud_port"; do
  for _ in $(seq 100); do (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.1; done
done

rm -rf "$run/service" && cp -r src/bin/Debug/net48 "$run/service"
setting() { # name value: the value of one application setting in the copied config
  NAME=$1 VALUE=$2 perl -0pi -e 's{(<setting name="$ENV{NAME}" serializeAs="String">\s*)<value(?: />|>.*?</value>)}{$1<value>$ENV{VALUE}</value>}s' "$run/service/ZalleBex.exe.config"
}
setting ConnectionSql "Data Source=127.0.0.1,$sql_port;Initial Catalog=Sensors;User ID=zallebex;Password=zallebex"
setting Url_prefix "http://127.0.0.1:$cloud_port"
setting User "$user"
setting Password "$password"

cd "$run/service"
MONO_EVENTLOG_TYPE="local:$run/eventlog" nohup mono-service --no-daemon -l:"$run/service.lock" ZalleBex.exe > "$run/service.out" 2>&1 &
echo "Started: event log entries in run/eventlog/ZalleBex, databases in run/data (Sensors.db)."
