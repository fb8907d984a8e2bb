#!/usr/bin/env python3
"""Stand-in for the vendor's licence server, which cannot be had here.

Start it as `python3 stubs/licence_server.py PORT`; it listens on 127.0.0.1:PORT and answers every
POST. Point the dialog at it with LICENSE_SERVER=http://127.0.0.1:PORT/register.php.
It reads the posted form (firma, product, version, language, licensekey, transfercode) and always
refuses: it never issues a licence.
"""
import base64
import binascii
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        form = parse_qs(self.rfile.read(length).decode("utf-8"), keep_blank_values=True)
        code = form.get("transfercode", [""])[0]
        if not code:
            answer = "Codeerror: no transfer code was sent"
        else:
            try:
                base64.b64decode(code, validate=True)
                answer = "Licence refused: no licence is issued for key %s" % form.get("licensekey", [""])[0]
            except binascii.Error as e:
                answer = "Codeerror: transfer code %s is not Base64 (%s)" % (code, e)
        body = answer.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
