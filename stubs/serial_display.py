#!/usr/bin/env python3
# Stand-in for the USB serial displays (the generic RGB565 panels and the 3.5"/7" JPEG displays),
# which cannot be attached here. It makes a pty pair, links --link PATH to the slave so the program
# opens PATH as its COM port, answers the display protocols on the master side and records what it
# gets under --dir DIR: DIR/log.txt (one line per event) plus the received JPEG, MP3 and frame files.
# Plain Python 3 standard library. Runs until killed; the link appears only once it is ready.
import argparse
import os
import re
import select
import signal
import sys
import time
import tty

CMD_IDLE = 0.15        # end of a "!CNC:" command when nothing follows it
BLOCK_IDLE = 0.3       # end of a headerless frame or text block
PAYLOAD_IDLE = 10.0    # give up on a payload after this long without bytes
FRAME_SIZES = (307200, 153600)
MAX_LINE = 4096

RE_JPEG35 = re.compile(rb'###0(\d{18})0000(\d+)%%%')
RE_POST = re.compile(rb'!CNC:POST;(\d+);(\d+);')
RE_JPG_MP = re.compile(rb'(jpg|mp) (\d+) (\d+)\r?\n')
RE_PRINTIMG = re.compile(rb'PRINTIMG - (\d+) - (\d+)(?:\r\n|\n|\r)')
ORIENT = (b'SET_ORIENT_PORT', b'SET_ORIENT_LAND')
# Starts of other messages; a "!CNC:" command without a terminator ends where one of these begins.
STARTS = (b'!CNC:', b'###0', b'jpg ', b'mp ', b'PRINTIMG - ') + ORIENT


def is_text(data):
    try:
        s = data.decode('utf-8')
    except UnicodeDecodeError:
        return False
    return all(c >= ' ' and c != '\x7f' or c in '\t\r\n' for c in s)


class Display:
    def __init__(self, folder, master):
        self.folder = folder
        self.master = master
        self.buf = bytearray()
        self.last_rx = time.monotonic()
        self.payload = None  # [kind, length, bytearray, reply when complete]
        self.volume = 50
        self.counters = {}
        self.log_file = open(os.path.join(folder, 'log.txt'), 'a', encoding='utf-8')

    def log(self, text):
        self.log_file.write(text + '\n')
        self.log_file.flush()

    def reply(self, text):
        try:
            os.write(self.master, text.encode('latin-1'))
        except BlockingIOError:
            # Nobody reads the port and its input queue is full.
            self.log('error reply dropped ' + text.strip())

    def save(self, prefix, ext, data):
        n = self.counters.get(prefix, 0)
        while True:
            n += 1
            name = '%s_%d.%s' % (prefix, n, ext)
            if not os.path.exists(os.path.join(self.folder, name)):
                break
        self.counters[prefix] = n
        with open(os.path.join(self.folder, name), 'wb') as f:
            f.write(data)
        return name

    def take(self, n):
        data = bytes(self.buf[:n])
        del self.buf[:n]
        return data

    def start_payload(self, kind, length, done_reply):
        self.payload = [kind, length, bytearray(), done_reply]

    def run(self):
        while True:
            ready, _, _ = select.select([self.master], [], [], 0.05)
            if ready:
                try:
                    data = os.read(self.master, 65536)
                except BlockingIOError:
                    data = b''
                except OSError:
                    data = b''
                    time.sleep(0.05)
                if data:
                    self.buf += data
                    self.last_rx = time.monotonic()
            try:
                self.process()
            except Exception as ex:
                self.log('error %s: %s' % (type(ex).__name__, ex))
                self.buf.clear()
                self.payload = None

    def process(self):
        while True:
            idle = time.monotonic() - self.last_rx
            if self.payload is not None:
                kind, length, data, done_reply = self.payload
                data += self.take(length - len(data))
                if len(data) >= length:
                    self.payload = None
                    if kind == 'mp3':
                        name = self.save('mp3', 'mp3', data)
                    else:
                        name = self.save('jpeg', 'jpg', data)
                    self.log('%s %d %s' % (kind, length, name))
                    self.reply(done_reply)
                    continue
                if idle >= PAYLOAD_IDLE:
                    self.payload = None
                    self.log('incomplete %s %d %d' % (kind, len(data), length))
                    continue
                return
            if not self.buf or not self.step(idle):
                return

    def step(self, idle):
        """Handles the message at the start of the buffer; False means wait for more bytes."""
        b = self.buf
        head = bytes(b[:200])  # a copy: match groups must survive taking bytes off the buffer
        m = RE_JPEG35.match(head)
        if m:
            self.take(m.end())
            self.reply('OK\r\n')
            self.start_payload('jpeg', int(m.group(2)), 'STATUS:OK\r\n')
            return True
        if b.startswith(b'!CNC:'):
            return self.cnc(idle)
        m = RE_JPG_MP.match(head)
        if m:
            self.take(m.end())
            self.reply('ready\r\n')
            if m.group(1) == b'mp':
                self.start_payload('mp3', int(m.group(3)), 'mp3ok\r\n')
            else:
                self.start_payload('jpeg', int(m.group(3)), 'imgok\r\n')
            return True
        m = RE_PRINTIMG.match(head)
        if m:
            # Give a second newline ("\r\n" plus "\n") time to arrive, then drop it.
            if idle < 0.05:
                return False
            end = m.end()
            while end < len(b) and b[end] in b'\r\n':
                end += 1
            self.take(end)
            self.reply('ok\n')
            self.start_payload('jpeg', int(m.group(2)), 'done\n')
            return True
        for cmd in ORIENT:
            if b.startswith(cmd):
                self.take(len(cmd))
                self.log('cmd ' + cmd.decode())
                return True
        if idle < BLOCK_IDLE:
            return False
        return self.block()

    def cnc(self, idle):
        b = self.buf
        m = RE_POST.match(bytes(b[:200]))
        if m:
            self.take(m.end())
            self.reply('!ok:data\r\n')
            self.start_payload('jpeg', int(m.group(2)), '!ok:pj_load\r\n')
            return True
        ends = [b.find(s, 5) for s in STARTS + (b'\r', b'\n')]
        ends += [i for i in range(5, min(len(b), 200)) if b[i] < 0x20 or b[i] > 0x7e]
        ends = [e for e in ends if e >= 0]
        if ends:
            end = min(ends)
        elif bytes(b) == b'!CNC:GET_VOLUME' or idle >= CMD_IDLE:
            end = len(b)
        else:
            return False
        cmd = self.take(end).decode('latin-1')
        name = cmd[5:]
        if name == 'GET_VOLUME':
            self.log('cmd ' + cmd)
            self.reply('!ok:getvol:%d\r\n' % self.volume)
        elif name.startswith('SET_VOLUME:'):
            try:
                self.volume = int(name[11:].strip())
            except ValueError:
                self.log('error bad volume ' + cmd)
                return True
            self.log('volume %d' % self.volume)
            self.reply('!ok:setvol:%d\r\n' % self.volume)
        else:
            self.log('cmd ' + cmd)
        return True

    def block(self):
        """Headerless data after an idle gap: a raw frame or text lines."""
        b = self.buf
        for size in FRAME_SIZES:
            # A frame with a text line right behind it.
            if len(b) > size and not is_text(b[:size]) and is_text(b[size:]):
                self.frame(size)
                return True
        if len(b) >= MAX_LINE and not is_text(b):
            self.frame(len(b))
            return True
        nl = b.find(b'\n')
        line = bytes(b) if nl < 0 else bytes(b[:nl])
        if len(line) <= MAX_LINE and is_text(line):
            self.take(len(line) + 1)
            text = line.decode('utf-8').strip('\r\n')
            if text.strip():
                self.log('line ' + text)
            return True
        self.frame(len(b))
        return True

    def frame(self, size):
        data = self.take(size)
        self.log('frame %d %s' % (size, self.save('frame', 'bin', data)))


def main():
    parser = argparse.ArgumentParser(description='Serial display stand-in on a pty.')
    parser.add_argument('--link', required=True, help='symlink to create, pointing at the pty slave')
    parser.add_argument('--dir', required=True, help='folder for log.txt and received files')
    args = parser.parse_args()

    os.makedirs(args.dir, exist_ok=True)
    master, slave = os.openpty()
    tty.setraw(slave)  # raw, no echo
    os.set_blocking(master, False)
    slave_name = os.ttyname(slave)
    # The slave fd stays open here, so the master never sees EIO when the program closes the port.
    display = Display(args.dir, master)

    link = os.path.abspath(args.link)

    def stop(signum, frame):
        try:
            if os.readlink(link) == slave_name:
                os.unlink(link)
        except OSError:
            pass
        sys.exit(0)

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    os.makedirs(os.path.dirname(link), exist_ok=True)
    tmp = '%s.%d.tmp' % (link, os.getpid())
    if os.path.lexists(tmp):
        os.unlink(tmp)
    os.symlink(slave_name, tmp)
    os.replace(tmp, link)
    print('ready %s -> %s' % (link, slave_name), flush=True)
    display.run()


if __name__ == '__main__':
    main()
