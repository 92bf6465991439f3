#!/usr/bin/env bash
# Starts the local MariaDB if it is not running, (re)creates the database "sx" from db/sx.sql and
# the user that the server and the tests connect as (sx / sx on 127.0.0.1). Run as root.
set -euo pipefail
cd "$(dirname "$0")"

if ! mariadb-admin ping >/dev/null 2>&1; then
	service mariadb start >/dev/null 2>&1 || (mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld \
		&& (mariadbd --user=mysql >/dev/null 2>&1 &))
	for i in $(seq 1 30); do mariadb-admin ping >/dev/null 2>&1 && break; sleep 1; done
fi

mariadb < sx.sql
mariadb -e "CREATE USER IF NOT EXISTS 'sx'@'127.0.0.1' IDENTIFIED BY 'sx';
	CREATE USER IF NOT EXISTS 'sx'@'localhost' IDENTIFIED BY 'sx';
	GRANT ALL ON sx.* TO 'sx'@'127.0.0.1';
	GRANT ALL ON sx.* TO 'sx'@'localhost';"
echo "database sx ready on 127.0.0.1:3306 (user sx)"
