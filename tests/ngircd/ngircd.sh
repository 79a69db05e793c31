#!/bin/sh
# Starts or stops the ngircd used by the IRC tests: tests/ngircd/ngircd.sh start|stop
DIR=$(cd "$(dirname "$0")" && pwd)
PID=/tmp/lannodor-ngircd.pid
case "$1" in
start)
	[ -s /tmp/lannodor-ngircd.key ] || openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=irc.test.local \
		-keyout /tmp/lannodor-ngircd.key -out /tmp/lannodor-ngircd.crt 2>/dev/null || exit 1
	/usr/sbin/ngircd --config "$DIR/ngircd.conf" || exit 1
	for i in 1 2 3 4 5 6 7 8 9 10; do
		[ -s "$PID" ] && exit 0
		sleep 0.5
	done
	echo "ngircd did not start" >&2
	exit 1
	;;
stop)
	if [ -s "$PID" ]; then
		P=$(cat "$PID")
		kill "$P"
		while kill -0 "$P" 2>/dev/null; do sleep 0.2; done
	fi
	rm -f "$PID"
	;;
*)
	echo "usage: $0 start|stop" >&2
	exit 2
	;;
esac
