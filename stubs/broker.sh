#!/bin/bash
# The real message broker for the game: RabbitMQ from Debian's packages, installed (apt-get) and
# started here on localhost (node rabbit@localhost), with the user and password that
# src/Networking.cs names, given full rights on vhost "/". Safe to run again; leaves the broker running.
set -e
export RABBITMQ_NODENAME=rabbit@localhost
getent hosts localhost >/dev/null || echo "127.0.0.1 localhost" >> /etc/hosts

if ! dpkg -s rabbitmq-server >/dev/null 2>&1; then
	# No systemd here: keep apt from starting the service (under another node name); we start it below.
	[ -e /usr/sbin/policy-rc.d ] || { printf '#!/bin/sh\nexit 101\n' > /usr/sbin/policy-rc.d; chmod +x /usr/sbin/policy-rc.d; trap 'rm -f /usr/sbin/policy-rc.d' EXIT; }
	apt-get update -q
	DEBIAN_FRONTEND=noninteractive apt-get install -y -q rabbitmq-server
fi
mkdir -p /etc/rabbitmq
grep -qx 'NODENAME=rabbit@localhost' /etc/rabbitmq/rabbitmq-env.conf 2>/dev/null || echo 'NODENAME=rabbit@localhost' >> /etc/rabbitmq/rabbitmq-env.conf

if ! rabbitmqctl -q status >/dev/null 2>&1; then
	rabbitmq-server -detached
fi
for i in $(seq 60); do rabbitmqctl -q await_startup >/dev/null 2>&1 && break; sleep 1; done
rabbitmqctl -q await_startup

rabbitmqctl -q add_user BROKER_USERNAME BROKER_PASSWORD >/dev/null 2>&1 || rabbitmqctl -q change_password BROKER_USERNAME BROKER_PASSWORD
rabbitmqctl -q set_permissions -p / BROKER_USERNAME '.*' '.*' '.*'
echo "broker: rabbit@localhost up on localhost:5672"
