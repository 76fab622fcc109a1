#!/usr/bin/env bash
# Stand-in for SQL Server on this machine: MariaDB (Debian's mariadb-server) with a data folder of
# its own under stubs/.run, the project's schema sql/punto_venta.sql, and the TDS stand-in
# stubs/SqlServerStandIn in front of it.
#   bash stubs/servidor.sh start          starts both (a fresh database each time)
#   bash stubs/servidor.sh stop           stops both
#   bash stubs/servidor.sh run CMD ARG... starts both, runs CMD with BDD_PUNTO_VENTA set, stops both
# Settings: STANDIN_PUERTO (TDS port, 14330) and MARIADB_PUERTO (33061).
set -euo pipefail
raiz=$(cd "$(dirname "$0")/.." && pwd)
run="$raiz/stubs/.run"
export STANDIN_PUERTO=${STANDIN_PUERTO:-14330}
MARIADB_PUERTO=${MARIADB_PUERTO:-33061}
export STANDIN_MARIADB="Server=127.0.0.1;Port=$MARIADB_PUERTO;User ID=caja;Password=caja;Database=punto_venta"
export BDD_PUNTO_VENTA="Data Source=127.0.0.1,$STANDIN_PUERTO;User ID=caja;Password=caja;Encrypt=false"
socket="$run/mariadb.sock"

iniciar() {
  if [ ! -x /usr/sbin/mariadbd ]; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
  fi
  detener
  mkdir -p "$run"
  if [ ! -d "$run/datos/mysql" ]; then
    mariadb-install-db --no-defaults --user=root --datadir="$run/datos" --auth-root-authentication-method=normal >"$run/install.log" 2>&1
  fi
  /usr/sbin/mariadbd --no-defaults --user=root --datadir="$run/datos" --socket="$socket" --port="$MARIADB_PUERTO" \
    --bind-address=127.0.0.1 --skip-name-resolve --pid-file="$run/mariadb.pid" >"$run/mariadb.log" 2>&1 &
  for _ in $(seq 60); do mariadb-admin --socket="$socket" -uroot ping >/dev/null 2>&1 && break; sleep 1; done
  mariadb --socket="$socket" -uroot -e "DROP DATABASE IF EXISTS punto_venta; CREATE DATABASE punto_venta;
    CREATE USER IF NOT EXISTS caja@'127.0.0.1' IDENTIFIED BY 'caja'; GRANT ALL ON punto_venta.* TO caja@'127.0.0.1';"
  mariadb --socket="$socket" -uroot punto_venta <"$raiz/sql/punto_venta.sql"
  dotnet build "$raiz/stubs/SqlServerStandIn" -c Release -o "$run/standin" -nologo -v q >"$run/build.log" || { cat "$run/build.log"; exit 1; }
  dotnet "$run/standin/SqlServerStandIn.dll" >"$run/standin.log" 2>&1 &
  echo $! >"$run/standin.pid"
  for _ in $(seq 60); do (echo >"/dev/tcp/127.0.0.1/$STANDIN_PUERTO") 2>/dev/null && return 0; sleep 0.5; done
  echo "the SQL Server stand-in did not start" >&2; cat "$run/standin.log" >&2; exit 1
}

detener() {
  for pid in "$run/standin.pid" "$run/mariadb.pid"; do
    if [ -f "$pid" ]; then kill "$(cat "$pid")" 2>/dev/null || true; rm -f "$pid"; fi
  done
  for _ in $(seq 30); do [ -S "$socket" ] || break; sleep 0.5; done
}

case "${1:-}" in
  start) iniciar ;;
  stop) detener ;;
  run) shift; iniciar; trap detener EXIT; "$@" ;;
  *) echo "usage: $0 start | stop | run COMMAND..." >&2; exit 2 ;;
esac
