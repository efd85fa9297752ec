#!/bin/sh
# Creates the database tds and its user (as MariaDB's root, over the local socket) and loads the schema.
set -e
cd "$(dirname "$0")"
mariadb -e "CREATE DATABASE IF NOT EXISTS tds; CREATE USER IF NOT EXISTS 'tds'@'localhost' IDENTIFIED BY 'tds';
GRANT ALL ON tds.* TO 'tds'@'localhost';"
mariadb tds < schema.sql
