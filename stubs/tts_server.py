#!/usr/bin/env python3
"""Stand-in for the web text-to-MP3 service that TextToMp3.cs calls when texttomp3api is on.

The real service is outside this project. This one answers GET requests on 127.0.0.1 whose
query has text=<text> (e.g. http://127.0.0.1:P/tts?text=%t1 as the URL template): the text is
handed on to Debian's espeak-ng (a temporary WAV) and then to lame, and the MP3 is sent back
with 200 and audio/mpeg. An empty or missing text gets 400. Each request's text is printed
on its own line to stdout.

Usage: python3 tts_server.py --port P
"""
import argparse
import os
import subprocess
import sys
import tempfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit


def text_to_mp3(text):
    with tempfile.TemporaryDirectory() as tmp:
        wav = os.path.join(tmp, "speech.wav")
        mp3 = os.path.join(tmp, "speech.mp3")
        subprocess.run(["espeak-ng", "--stdin", "-w", wav], input=text.encode("utf-8"),
                       check=True)
        subprocess.run(["lame", "--quiet", wav, mp3], check=True)
        with open(mp3, "rb") as f:
            return f.read()


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        query = parse_qs(urlsplit(self.path).query)
        text = query.get("text", [""])[0]
        print(text, flush=True)
        if not text.strip():
            self.answer(400, "text/plain", b"missing text\n")
            return
        try:
            body = text_to_mp3(text)
        except (OSError, subprocess.CalledProcessError) as e:
            self.answer(500, "text/plain", (str(e) + "\n").encode("utf-8"))
            return
        self.answer(200, "audio/mpeg", body)

    def answer(self, status, content_type, body):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, required=True)
    args = parser.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    server.server_close()
    return 0


if __name__ == "__main__":
    sys.exit(main())
