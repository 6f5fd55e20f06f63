#!/bin/bash
# Creates an empty archive database on the local MariaDB from schema.sql (dropping one of the
# same name), a login for it, and the connection setting that the program and the tests read
# (HKLM\SOFTWARE\ValvoLio, value ConnectionString, in Mono's registry).
# Usage: create.sh [database] ; needs a running MariaDB server and root access to it.
set -e
DB=${1:-ValvoLio}
USER=valvolio
PASSWORD=valvolio
cd "$(dirname "$0")"
mariadb <<SQL
DROP DATABASE IF EXISTS \`$DB\`;
CREATE DATABASE \`$DB\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$USER'@'localhost' IDENTIFIED BY '$PASSWORD';
CREATE USER IF NOT EXISTS '$USER'@'127.0.0.1' IDENTIFIED BY '$PASSWORD';
GRANT ALL ON \`$DB\`.* TO '$USER'@'localhost';
GRANT ALL ON \`$DB\`.* TO '$USER'@'127.0.0.1';
SQL
mariadb "$DB" < schema.sql
csharp -e "Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"SOFTWARE\ValvoLio\").SetValue(\"ConnectionString\", \"Provider=MySqlConnector;Server=127.0.0.1;Database=$DB;User ID=$USER;Password=$PASSWORD\");"
