#!/usr/bin/env python3
"""Stand-in for the servers aP Lite talks to: the authorSTREAM and WiZiQ web services, the update
feed on the product's site and the reachability probe (www.google.com). It answers on one port as
an HTTP proxy would (aP Lite reaches it through http_proxy=http://127.0.0.1:8090), dispatching on
the host each request names. Accounts, categories, languages and the feed are data files in data/;
what is uploaded is stored in the store folder, one file and its description (<id>.json) per upload
in a folder per site. Uploads that go by FTP are written to the FTP server on 127.0.0.1:--ftp-port,
run in a thread of this process, where the service accounts log in.

    share_servers.py [--port 8090] [--ftp-port 2121] [--data DIR] [--store DIR]
"""
import argparse
import base64
import json
import logging
import os
import threading
import time
import uuid
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit
from xml.sax.saxutils import escape

from pyftpdlib.authorizers import AuthenticationFailed, DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

HERE = os.path.dirname(os.path.abspath(__file__))
PRODUCT_SITE = "www.vendor.example"
SERVICE_SITES = ("www.authorstream.com", "www.wiziq.com")
SERVICE_PATH = "/services/upload.asmx"
PROBE_SITE = "www.google.com"
FTP_HOST = "127.0.0.1"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
# Where a published upload is shown, by site.
LINKS = {"www.authorstream.com": "http://www.authorstream.com/Presentation/%s/",
         "www.wiziq.com": "http://www.wiziq.com/tutorial/%s/"}


class Refused(Exception):
    """A call the service turns down; the client gets it as a SOAP fault."""


class Xml(str):
    """An answer that is XML already (categories, languages)."""


class Service:
    """The operations of one site's upload service, answered from the data files and the store."""

    def __init__(self, server, site):
        self.server, self.site = server, site
        self.folder = os.path.join(server.store, site)
        os.makedirs(self.folder, exist_ok=True)

    def data(self, name):
        with open(os.path.join(self.server.data, "%s-%s" % (self.site.split(".")[1], name)), encoding="utf-8") as data:
            return data.read()

    def signed_in(self, args):
        with open(os.path.join(self.server.data, "accounts.json"), encoding="utf-8") as accounts:
            return json.load(accounts)[self.site].get(args.get("userName")) == args.get("password")

    def upload(self, args, upload_id, own=True):
        path = os.path.join(self.folder, os.path.basename(upload_id) + ".json")
        if not os.path.exists(path):
            raise Refused("No such upload: %s" % upload_id)
        with open(path, encoding="utf-8") as description:
            upload = json.load(description)
        if own and upload["user"] != args["userName"]:
            raise Refused("The upload %s is not yours" % upload_id)
        return upload

    def save(self, upload):
        with open(os.path.join(self.folder, upload["id"] + ".json"), "w", encoding="utf-8") as description:
            json.dump(upload, description)

    def start(self, args, extension):
        upload = {"id": uuid.uuid4().hex[:12], "user": args["userName"], "name": args["fileName"]}
        upload["file"] = upload["id"] + extension
        self.save(upload)
        return upload

    def received(self, upload):
        if not os.path.exists(os.path.join(self.folder, upload["file"])):
            raise Refused("The file of upload %s has not arrived" % upload["id"])

    def publish(self, args, upload_id):
        upload = self.upload(args, upload_id)
        self.received(upload)
        ids = [(c.get("id"), s.get("id")) for c in ET.fromstring(self.data("categories.xml")) for s in c]
        if (args.get("categoryId"), args.get("subCategoryId")) not in ids:
            raise Refused("Unknown category")
        if "languageId" in args and args["languageId"] not in [l.get("id") for l in ET.fromstring(self.data("languages.xml"))]:
            raise Refused("Unknown language")
        if not args.get("title", "").strip():
            raise Refused("A title is needed")
        upload.update((key, args.get(key, "")) for key in ("title", "description", "tags", "categoryId", "subCategoryId", "languageId"))
        upload["link"] = LINKS[self.site] % upload["id"]
        self.save(upload)

    def call(self, operation, args):
        if operation in ("Authenticate", "AuthenticateUser"):
            return self.signed_in(args)
        if operation in ("GetCategories", "GetLanguages"):
            return Xml(self.data(operation[3:].lower() + ".xml").split("?>", 1)[-1])
        if not self.signed_in(args):
            raise Refused("Invalid e-mail id or password")
        if operation in ("GetUserPresentations", "GetUserContentIds"):
            uploads = [self.upload(args, name[:-5], False) for name in sorted(os.listdir(self.folder)) if name.endswith(".json")]
            return [u["id"] for u in uploads if u["user"] == args["userName"] and u.get("link")
                    and os.path.exists(os.path.join(self.folder, u["file"]))]
        if operation == "RequestUpload":
            if args.get("contentType", "swf") not in ("ppt", "swf"):
                raise Refused("Unknown content type")
            upload = self.start(args, os.path.splitext(args["fileName"])[1].lower())
            return "ftp://%s:%d/%s/%s" % (FTP_HOST, self.server.ftp_port, self.site, upload["file"])
        if operation == "UploadPowerpoint":
            upload = self.start(args, "." + args["fileType"].lower())
            with open(os.path.join(self.folder, upload["file"]), "wb") as content:
                content.write(base64.b64decode(args["fileContent"]))
            return upload["id"]
        if operation == "FtpRequestCompleted" and self.site == "www.wiziq.com":
            return self.publish(args, args["contentId"])
        if operation == "FtpRequestCompleted":
            return self.received(self.upload(args, args["presentationId"]))
        if operation == "UploadContent":
            return self.publish(args, args["presentationId"])
        if operation == "GetContentStatus":
            return self.upload(args, args.get("presentationId", args.get("contentId"))).get("link", "")
        raise Refused("Unknown operation %s" % operation)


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

    def do_POST(self):
        """A SOAP 1.1 call of a service operation, as .NET's SoapHttpClientProtocol sends it."""
        host, path = self.target()
        request = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if host not in SERVICE_SITES or path.lower() != SERVICE_PATH:
            return self.reply(404, "not found")
        call = ET.fromstring(request).find("{%s}Body" % SOAP)[0]
        namespace, operation = call.tag[1:].split("}")
        arguments = dict((child.tag.split("}")[-1], child.text or "") for child in call)
        try:
            answer = Service(self.server, host).call(operation, arguments)
        except Refused as refusal:
            return self.reply(500, envelope('<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s</faultstring>'
                                            '</soap:Fault>' % escape(str(refusal))), "text/xml; charset=utf-8")
        if answer is None:
            result = ""
        elif isinstance(answer, bool):
            result = str(answer).lower()
        elif isinstance(answer, list):
            result = "".join("<string>%s</string>" % escape(item) for item in answer)
        else:
            result = answer if isinstance(answer, Xml) else escape(answer)
        if answer is not None:
            result = "<%sResult>%s</%sResult>" % (operation, result, operation)
        self.reply(200, envelope('<%sResponse xmlns="%s">%s</%sResponse>' % (operation, namespace, result, operation)),
                   "text/xml; charset=utf-8")

    def handle(self):
        try:
            BaseHTTPRequestHandler.handle(self)
        except ConnectionResetError:
            pass  # aP Lite's reachability check drops its connection unread

    def log_message(self, format, *args):
        pass


def envelope(body):
    return ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body>'
            '</soap:Envelope>' % (SOAP, body))


class Accounts(DummyAuthorizer):
    """FTP logins: the accounts of either service, each writing into the store."""

    def __init__(self, server):
        DummyAuthorizer.__init__(self)
        self.server = server

    def validate_authentication(self, username, password, handler):
        with open(os.path.join(self.server.data, "accounts.json"), encoding="utf-8") as accounts:
            if password not in [site.get(username) for site in json.load(accounts).values()]:
                raise AuthenticationFailed("Invalid e-mail id or password")

    def get_home_dir(self, username):
        return self.server.store

    def has_perm(self, username, perm, path=None):
        return perm in self.get_perms(username)

    def get_perms(self, username):
        return "elw"

    def get_msg_login(self, username):
        return "Welcome"

    def get_msg_quit(self, username):
        return "Goodbye"


def stop_with_parent():
    """Ends the stand-in once the process that started it (a start command, a test run) has ended."""
    parent = os.getppid()
    while os.getppid() == parent:
        time.sleep(1)
    os._exit(0)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8090)
    parser.add_argument("--ftp-port", type=int, default=2121)
    parser.add_argument("--data", default=os.path.join(HERE, "data"))
    parser.add_argument("--store", default=os.path.join(HERE, "store"))
    options = parser.parse_args()
    os.makedirs(options.store, exist_ok=True)
    server = ThreadingHTTPServer(("127.0.0.1", options.port), StandIn)
    server.data, server.store, server.ftp_port = options.data, os.path.abspath(options.store), options.ftp_port
    FTPHandler.authorizer = Accounts(server)
    logging.getLogger("pyftpdlib").addHandler(logging.NullHandler())  # warnings only, as the HTTP side
    ftp = FTPServer((FTP_HOST, options.ftp_port), FTPHandler)
    threading.Thread(target=ftp.serve_forever, kwargs={"handle_exit": False}, daemon=True).start()
    threading.Thread(target=stop_with_parent, daemon=True).start()
    server.serve_forever()


if __name__ == "__main__":
    main()
