#!/usr/bin/env python3
"""Stand-in for the WiFi displays (3.5"/7" WiFi JPEG displays, the Android API display and the
"3.5 Inch USB Display (WIFI)"), which are network devices that cannot be had here.

It is an HTTP server on 127.0.0.1 that answers the paths the program calls and keeps what it
received, so a run or a test can check it:
  DIR/log.txt   one line per request, "<METHOD> <path-with-query>" (leading slashes collapsed to
                one), and for each saved upload a second line
                "file <field> <filename> <size> <savedname>" (size and savedname are the last two
                words; the filename may hold spaces)
  DIR/upload_<N>_<field>_<filename>
                every multipart part that has a filename, and every raw (non-multipart) POST/PUT
                body (field "body", filename = last path segment); N counts on from files
                already in DIR
Answers: getvolume -> the volume as digits (starts at 50); setvolume?val=<n> -> "current vol=<n>"
(remembered); modeportrait -> "mode portrait"; modelandscape -> "mode landscape";
startad -> "ad started"; stopad -> "ad stopped"; everything else -> "OK".

Usage: python3 wifi_display.py --port P --dir DIR      (the program's api is http://127.0.0.1:P)
"""
import argparse
import email.message
import os
import re
import threading
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

lock = threading.Lock()
state = {"volume": 50, "uploads": 0}
out_dir = "."
log_file = None


def log(line):
    with lock:
        log_file.write(line + "\n")
        log_file.flush()


def safe(text):
    return re.sub(r"[^A-Za-z0-9._()-]", "_", text) or "_"


def save_upload(field, filename, data):
    with lock:
        state["uploads"] += 1
        number = state["uploads"]
    base = os.path.basename(filename.replace("\\", "/"))
    saved = "upload_%d_%s_%s" % (number, safe(field), safe(base))
    with open(os.path.join(out_dir, saved), "wb") as f:
        f.write(data)
    log("file %s %s %d %s" % (field, filename, len(data), saved))


def header_params(name, value):
    """Parses a header such as Content-Type or Content-Disposition, quoted values included."""
    message = email.message.Message()
    message[name] = value
    return message


def multipart_parts(body, boundary):
    """Splits a multipart body (bytes) into (headers text, data bytes) pairs."""
    delimiter = b"--" + boundary.encode("latin-1")
    parts = []
    pos = body.find(delimiter)
    if pos < 0:
        return parts
    pos += len(delimiter)
    while body[pos:pos + 2] != b"--":
        line_end = body.find(b"\r\n", pos)
        if line_end < 0:
            break
        start = line_end + 2
        end = body.find(b"\r\n" + delimiter, start)
        if end < 0:
            break
        part = body[start:end]
        if part.startswith(b"\r\n"):
            parts.append(("", part[2:]))
        else:
            split = part.find(b"\r\n\r\n")
            if split < 0:
                parts.append((part.decode("utf-8", "replace"), b""))
            else:
                parts.append((part[:split].decode("utf-8", "replace"), part[split + 4:]))
        pos = end + 2 + len(delimiter)
    return parts


def answer(path, query):
    page = path.lower()
    if page == "getvolume":
        return 200, str(state["volume"])
    if page == "setvolume":
        value = urllib.parse.parse_qs(query).get("val", [""])[0].strip()
        if not value.isdigit():
            return 400, "invalid volume"
        with lock:
            state["volume"] = int(value)
        return 200, "current vol=%d" % int(value)
    if page == "modeportrait":
        return 200, "mode portrait"
    if page == "modelandscape":
        return 200, "mode landscape"
    if page == "startad":
        return 200, "ad started"
    if page == "stopad":
        return 200, "ad stopped"
    return 200, "OK"


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"   # lets the client's "Expect: 100-continue" be answered at once

    def read_body(self):
        if "chunked" in self.headers.get("Transfer-Encoding", "").lower():
            body = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if size == 0:
                    while self.rfile.readline() not in (b"\r\n", b"\n", b""):
                        pass
                    return body
                body += self.rfile.read(size)
                self.rfile.readline()
        length = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(length) if length > 0 else b""

    def handle_any(self):
        target = "/" + self.path.lstrip("/")
        path, _, query = target.partition("?")
        log("%s %s" % (self.command, target))
        body = self.read_body()
        if self.command in ("POST", "PUT"):
            content_type = header_params("Content-Type", self.headers.get("Content-Type", ""))
            boundary = content_type.get_param("boundary")
            if content_type.get_content_type() == "multipart/form-data" and boundary:
                for headers, data in multipart_parts(body, boundary):
                    disposition = header_params("Content-Disposition",
                                                headers_value(headers, "content-disposition"))
                    filename = disposition.get_filename()
                    if filename is not None:
                        save_upload(disposition.get_param("name", "", "content-disposition"),
                                    filename, data)
            else:
                save_upload("body", path.rstrip("/").split("/")[-1] or "root", body)
        status, text = answer(path.strip("/"), query)
        data = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(data)

    do_GET = do_POST = do_PUT = do_DELETE = do_HEAD = handle_any

    def log_message(self, format, *args):
        pass   # log.txt holds the requests


def headers_value(headers, name):
    for line in headers.split("\r\n"):
        key, _, value = line.partition(":")
        if key.strip().lower() == name:
            return value.strip()
    return ""


def main():
    global out_dir, log_file
    parser = argparse.ArgumentParser(description="WiFi display stand-in")
    parser.add_argument("--port", type=int, required=True)
    parser.add_argument("--dir", required=True)
    args = parser.parse_args()
    out_dir = args.dir
    os.makedirs(out_dir, exist_ok=True)
    numbers = [int(m.group(1)) for m in
               (re.match(r"upload_(\d+)_", name) for name in os.listdir(out_dir)) if m]
    state["uploads"] = max(numbers, default=0)
    log_file = open(os.path.join(out_dir, "log.txt"), "a", encoding="utf-8")
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
