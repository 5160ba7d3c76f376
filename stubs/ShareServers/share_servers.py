#!/usr/bin/env python3
"""Stand-in for the servers aP Lite talks to: the authorSTREAM and WiZiQ web services, the update
feed on the product's site and the reachability probe (www.google.com). It answers on one port as
an HTTP proxy would (aP Lite reaches it through http_proxy=http://127.0.0.1:8090), dispatching on
the host each request names. Accounts, categories, languages and the feed are data files in data/;
what is uploaded is stored in the store folder.

    share_servers.py [--port 8090] [--ftp-port 2121] [--data DIR] [--store DIR]
"""
import argparse
import os
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
PRODUCT_SITE = "www.vendor.example"
SERVICE_SITES = ("www.authorstream.com", "www.wiziq.com")
PROBE_SITE = "www.google.com"


class StandIn(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def target(self):
        parts = urlsplit(self.path)
        host = (parts.hostname or self.headers.get("Host", "").split(":")[0]).lower()
        return host, parts.path or "/"

    def reply(self, status, body, content_type="text/html; charset=utf-8"):
        data = body.encode("utf-8") if isinstance(body, str) else body
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        host, path = self.target()
        if host == PROBE_SITE or (host in SERVICE_SITES and path == "/"):
            self.reply(200, "<html><body>%s</body></html>" % host)
        elif host == PRODUCT_SITE and path.lower() == "/aplite/updates.xml":
            with open(os.path.join(self.server.data, "feed.xml"), "rb") as feed:
                self.reply(200, feed.read(), "text/xml; charset=utf-8")
        else:
            self.reply(404, "not found")

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8090)
    parser.add_argument("--ftp-port", type=int, default=2121)
    parser.add_argument("--data", default=os.path.join(HERE, "data"))
    parser.add_argument("--store", default=os.path.join(HERE, "store"))
    options = parser.parse_args()
    os.makedirs(options.store, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", options.port), StandIn)
    server.data, server.store = options.data, options.store
    server.serve_forever()


if __name__ == "__main__":
    main()
