#!/usr/bin/env python3
# Stand-in for the cloud service that the agent (003) and the utility (005) talk to, and for its
# pub/sub (IoT) endpoint. HTTPS on 127.0.0.1 with the paths of CommunicationConfig.SetDefault:
#   POST /s/devices/statuses/event  event and real-time reports   -> 200, body kept in --out
#   POST /s/devices/statuses/       periodic reports               -> 200, body kept in --out
#   POST /s/devices/certificate     {"Id","Password","SerialNo"}   -> {"EndPoint","PrivateKey",
#                                   "Certification"}, a freshly made key and certificate; 401 when
#                                   Id/Password are not --auth-id/--auth-password
#   GET  /s/devices/statuses        the utility's echo             -> 200
#   POST /_push                     sends "REQUEST" to every subscribed agent; answers
#                                   {"reached": n} (loopback only)
# Pub/sub: plain TCP on 127.0.0.1:--pubsub-port, one line each way, as in stubs/Wrapper/AwsIot.cs:
# the client sends "SUBSCRIBE <agentId> <printerSerial>", the server sends "REQUEST", the client
# answers "DONE <int>". Every received body, subscription, push and answer is written to --out as
# one pretty-printed JSON file named <sequence>-<method or pubsub>-<path or line>-<status>.json;
# one line per request goes to stdout. Python 3 standard library and the openssl command only.
import argparse
import http.server
import json
import os
import re
import signal
import socketserver
import ssl
import subprocess
import sys
import tempfile
import threading
import time
import urllib.parse

HERE = os.path.dirname(os.path.abspath(__file__))
EVENT = "/s/devices/statuses/event"   # EventDataURL and RealtimeDataURL
PERIODIC = "/s/devices/statuses/"     # PeriodicDataURL
ECHO = "/s/devices/statuses"          # CommTestURL
CERT = "/s/devices/certificate"       # GetCertURL
LOOPBACK = ("127.0.0.1", "::1")


def log(text):
    print(time.strftime("%H:%M:%S ") + text, flush=True)


class Cloud:
    """What the HTTPS and pub/sub sides share: the out folder, the failure counter, subscribers."""

    def __init__(self, args):
        self.args = args
        self.lock = threading.Lock()
        os.makedirs(args.out, exist_ok=True)
        numbers = [int(n[:4]) for n in os.listdir(args.out) if re.match(r"\d{4}-", n)]
        self.seq = max(numbers, default=0)
        self.fail_status, self.fail_count = args.fail
        self.subscribers = []  # (agentId, printerSerial, wfile)

    def record(self, name, content):
        """Writes one file to the out folder and returns its name."""
        with self.lock:
            self.seq += 1
            filename = "%04d-%s" % (self.seq, re.sub(r"[^A-Za-z0-9.-]+", "_", name).strip("_"))
        if isinstance(content, str):
            filename += ".txt"
        else:
            filename += ".json"
            content = json.dumps(content, indent=2, ensure_ascii=False) + "\n"
        with open(os.path.join(self.args.out, filename), "w", encoding="utf-8") as f:
            f.write(content)
        return filename

    def take_failure(self):
        with self.lock:
            if self.fail_count <= 0:
                return None
            self.fail_count -= 1
            return self.fail_status

    def push(self):
        """Sends REQUEST to every subscriber; drops those that cannot be reached."""
        with self.lock:
            subscribers = list(self.subscribers)
        reached = []
        for sub in subscribers:
            try:
                sub[2].write(b"REQUEST\n")
                sub[2].flush()
                reached.append({"agentId": sub[0], "printerSerial": sub[1]})
            except OSError:
                with self.lock:
                    if sub in self.subscribers:
                        self.subscribers.remove(sub)
        return reached


def make_device_cert(serial):
    """A new RSA key and a self-signed certificate for the device, both PEM text."""
    name = re.sub(r"[^A-Za-z0-9.-]", "_", serial) or "device"
    with tempfile.TemporaryDirectory() as d:
        key, crt = os.path.join(d, "private.pem"), os.path.join(d, "device.pem")
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-keyout", key,
                        "-out", crt, "-days", "3650", "-subj", "/CN=" + name],
                       check=True, capture_output=True)
        with open(key) as k, open(crt) as c:
            return k.read(), c.read()


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # keep-alive and "Expect: 100-continue" as .NET clients use them
    timeout = 60

    def log_message(self, fmt, *args):
        pass  # one line per request is printed by answer()

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")

    def route(self, method):
        cloud = self.server.cloud
        path = urllib.parse.urlsplit(self.path).path
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        if path == "/_push":
            if method != "POST" or self.client_address[0] not in LOOPBACK:
                return self.answer(method, path, 403, {"message": "loopback POST only"})
            return self.push(method, path)

        data = None
        if body:
            try:
                data = json.loads(body.decode("utf-8"))
            except ValueError:
                data = body.decode("utf-8", "replace")
        status = cloud.take_failure()
        if status is not None:
            reply = {"message": "failure asked for through --fail"}
        elif (method, path) not in (("POST", EVENT), ("POST", PERIODIC), ("POST", CERT),
                                    ("GET", ECHO)):
            status, reply = 404, {"message": "no such path"}
        elif isinstance(data, str) or (method == "POST" and not isinstance(data, dict)):
            status, reply = 400, {"message": "body is not a JSON object"}
        elif path == CERT:
            status, reply = self.certificate(data)
        else:
            status, reply = 200, {"result": "OK"}
        name = "%s-%s-%d" % (method, path.lstrip("/").replace("/", "_"), status)
        saved = cloud.record(name, data) if body else None
        self.answer(method, path, status, reply, saved)

    def certificate(self, data):
        args = self.server.cloud.args
        if data.get("Id") != args.auth_id or data.get("Password") != args.auth_password:
            return 401, {"message": "wrong Id or Password"}
        if not data.get("SerialNo"):
            return 400, {"message": "SerialNo missing"}
        key, crt = make_device_cert(str(data["SerialNo"]))
        return 200, {"EndPoint": "127.0.0.1:%d" % args.pubsub_port,
                     "PrivateKey": key, "Certification": crt}

    def push(self, method, path):
        reached = self.server.cloud.push()
        saved = self.server.cloud.record("pubsub-REQUEST", {"reached": reached})
        self.answer(method, path, 200, {"reached": len(reached)}, saved)

    def answer(self, method, path, status, reply, saved=None):
        payload = json.dumps(reply).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(payload)))
        self.end_headers()
        self.wfile.write(payload)
        log("%s %s %d%s" % (method, path, status, " -> " + saved if saved else ""))


class HTTPSServer(http.server.ThreadingHTTPServer):
    daemon_threads = True

    def __init__(self, cloud):
        super().__init__(("127.0.0.1", cloud.args.port), Handler)
        self.cloud = cloud
        context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        context.load_cert_chain(os.path.join(HERE, "server.pem"), os.path.join(HERE, "server.key"))
        # The handshake then runs in the request's thread, not in the accepting one.
        self.socket = context.wrap_socket(self.socket, server_side=True,
                                          do_handshake_on_connect=False)

    def handle_error(self, request, client_address):
        log("HTTPS %s: %s" % (client_address[0], sys.exc_info()[1]))


class PubSubHandler(socketserver.StreamRequestHandler):
    def handle(self):
        cloud = self.server.cloud
        words = self.rfile.readline().decode("utf-8", "replace").split()
        if len(words) != 3 or words[0] != "SUBSCRIBE":
            log("pubsub: expected SUBSCRIBE <agentId> <printerSerial>, got %r" % " ".join(words))
            return
        sub = (words[1], words[2], self.wfile)
        with cloud.lock:
            cloud.subscribers.append(sub)
        who = {"agentId": words[1], "printerSerial": words[2]}
        log("pubsub SUBSCRIBE %s %s -> %s" % (words[1], words[2],
                                              cloud.record("pubsub-SUBSCRIBE", who)))
        try:
            for raw in self.rfile:
                line = raw.decode("utf-8", "replace").strip()
                done = re.fullmatch(r"DONE (-?\d+)", line)
                if done:
                    saved = cloud.record("pubsub-DONE", dict(who, result=int(done.group(1))))
                    log("pubsub %s from %s -> %s" % (line, words[1], saved))
                else:
                    log("pubsub: unexpected line %r from %s" % (line, words[1]))
        except OSError:
            pass
        finally:
            with cloud.lock:
                if sub in cloud.subscribers:
                    cloud.subscribers.remove(sub)
            log("pubsub %s disconnected" % words[1])


class PubSubServer(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def failure(text):
    status, _, count = text.partition(":")
    return int(status), int(count or 1)


def main():
    parser = argparse.ArgumentParser(description="Cloud service stand-in (HTTPS and pub/sub).")
    parser.add_argument("--port", type=int, default=8443, help="HTTPS port (default 8443)")
    parser.add_argument("--pubsub-port", type=int, default=8883,
                        help="pub/sub TCP port (default 8883)")
    parser.add_argument("--out", default=os.path.join(HERE, "received"),
                        help="folder for received bodies (default stubs/cloud/received)")
    parser.add_argument("--auth-id", default="stand-in-id",
                        help="AuthServiceID that gets a certificate (default stand-in-id)")
    parser.add_argument("--auth-password", default="stand-in-password",
                        help="AuthServicePassword (default stand-in-password)")
    parser.add_argument("--fail", type=failure, default=(0, 0), metavar="STATUS:N",
                        help="answer the first N requests with STATUS, e.g. 503:2")
    args = parser.parse_args()

    cloud = Cloud(args)
    https = HTTPSServer(cloud)
    pubsub = PubSubServer(("127.0.0.1", args.pubsub_port), PubSubHandler)
    pubsub.cloud = cloud
    threading.Thread(target=pubsub.serve_forever, daemon=True).start()
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    log("cloud stand-in: https://localhost:%d, pub/sub 127.0.0.1:%d, out %s"
        % (args.port, args.pubsub_port, args.out))
    try:
        https.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        https.server_close()
        pubsub.shutdown()
        pubsub.server_close()
        log("cloud stand-in stopped")


if __name__ == "__main__":
    main()
