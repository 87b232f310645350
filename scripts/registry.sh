#!/usr/bin/env bash
# Writes the registry values that SqlInstanceDAL and UEHelper read into Mono's registry (files under
# /etc/mono/registry/LocalMachine): the product's SQL instance KEE and version, and that instance's
# TCP port (PDA_SQL_PORT, 14330 by default), laid out as a 32-bit product on 64-bit Windows.
set -euo pipefail
REG=/etc/mono/registry/LocalMachine/software
key() { # key path (lower case, as Mono stores it), then name=value pairs of string values
  local dir="$REG/$1"; shift
  mkdir -p "$dir"
  { echo "<values>"; for nv in "$@"; do echo "<value name=\"${nv%%=*}\" type=\"string\">${nv#*=}</value>"; done; echo "</values>"; } >"$dir/values.xml"
}
key wow6432node/kingdee/kdproduct/kee SQLInstance=KEE Version=4.0
key "microsoft/microsoft sql server/instance names/sql" KEE=MSSQL12.KEE
key "microsoft/microsoft sql server/mssql12.kee/mssqlserver/supersocketnetlib/tcp/ipall" TcpPort="${PDA_SQL_PORT:-14330}"
