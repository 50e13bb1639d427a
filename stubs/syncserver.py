#!/usr/bin/env python3
"""Stand-in for the sync server on the PC (the DC uplink's other end), speaking the protocol of
ServerFileSyncHandler/StreamHelper on 127.0.0.1 only.

Frames are a 4-byte little-endian length and the payload; the receiver echoes the 4 header bytes
once the payload is whole (and, for a file, once it is stored). A session: the device's
WS8800Setting.xml and device-info file (kept in ROOT/device/), its 8-byte packet count, then one
task list per item: PutPacketFile uploads a data file (stored in ROOT/uploads/; the answer asks the
device to delete its copy unless --keep), PutLookupFile uploads the device's copy of a lookup that
the PC holds as ROOT/lookups/NAME over it, and is answered with a config file
(ROOT/WS8800Setting.xml if there is one, else the device's own).

usage: syncserver.py [--port N] [--root DIR] [--keep] [--once]
Port 0 takes a free port; the first line printed names the port it listens on.
"""
import argparse, os, socket, struct, sys
from xml.etree import ElementTree
from xml.sax.saxutils import escape


class Desync(Exception):
    pass


def read_exact(conn, n):
    buf = b""
    while len(buf) < n:
        chunk = conn.recv(n - len(buf))
        if not chunk:
            return None
        buf += chunk
    return buf


def recv_frame(conn, store=None):
    """Reads a frame; store(data) runs before the echo. None at the end of the session."""
    header = read_exact(conn, 4)
    if header is None:
        return None
    (length,) = struct.unpack("<i", header)
    data = read_exact(conn, length)
    if data is None:
        raise Desync("payload incomplete")
    if store:
        store(data)
    conn.sendall(header)
    return data


def send_frame(conn, data):
    header = struct.pack("<i", len(data))
    conn.sendall(header + data)
    if read_exact(conn, 4) != header:
        raise Desync("device did not acknowledge the frame")


def task_xml(kind, message, result):
    return ('<?xml version="1.0" encoding="utf-8"?><ServerTask><Type>%s</Type><Message>%s</Message>'
            '<Result>%s</Result></ServerTask>' % (kind, escape(message or ""), result)).encode("utf-8")


def write_file(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path + ".tmp", "wb") as f:
        f.write(data)
    os.replace(path + ".tmp", path)


def session(conn, root, keep, log):
    device = os.path.join(root, "device")
    setting = recv_frame(conn, lambda d: write_file(os.path.join(device, "WS8800Setting.xml"), d))
    if setting is None or recv_frame(conn, lambda d: write_file(os.path.join(device, "DeviceInfo.xml"), d)) is None:
        return
    count = read_exact(conn, 8)
    if count is None:
        return
    log("device holds %d data file(s)" % struct.unpack("<q", count)[0])
    while True:
        payload = recv_frame(conn)
        if payload is None:
            break
        task = ElementTree.fromstring(payload).find("ServerTask")
        kind = task.findtext("Type")
        name = os.path.basename((task.findtext("Message") or "").replace("\\", "/"))
        if kind == "PutPacketFile":
            target = os.path.join(root, "uploads", name)
            if not name or recv_frame(conn, lambda d: write_file(target, d)) is None:
                raise Desync("no data file")
            log("stored data file " + target)
            send_frame(conn, task_xml(kind, name, "Success" if keep else "Success DeleteLocalDataFile"))
        elif kind == "PutLookupFile":
            source = os.path.join(root, "lookups", name)
            if not name or not os.path.isfile(source):
                log("no lookup file " + source)
                send_frame(conn, task_xml(kind, "No lookup file " + name, "Failed"))
                continue
            send_frame(conn, task_xml(kind, name, "Success"))
            if recv_frame(conn, lambda d: write_file(source, d)) is None:
                raise Desync("no lookup file")
            send_frame(conn, task_xml(kind, name, "Success"))
            config = os.path.join(root, "WS8800Setting.xml")
            if os.path.isfile(config):
                with open(config, "rb") as f:
                    setting = f.read()
            send_frame(conn, setting)
            log("stored lookup file " + source)
        else:
            send_frame(conn, task_xml(kind, "Unknown task", "Failed"))


def main():
    ap = argparse.ArgumentParser(description="VALBERIO sync server stand-in")
    ap.add_argument("--port", type=int, default=9000)
    ap.add_argument("--root", default=os.path.join(os.getcwd(), "syncserver"))
    ap.add_argument("--keep", action="store_true", help="do not ask the device to delete uploaded files")
    ap.add_argument("--once", action="store_true", help="stop after one session")
    args = ap.parse_args()
    os.makedirs(os.path.join(args.root, "lookups"), exist_ok=True)
    os.makedirs(os.path.join(args.root, "uploads"), exist_ok=True)
    srv = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    srv.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    srv.bind(("127.0.0.1", args.port))
    srv.listen(1)
    log = lambda msg: (print(msg), sys.stdout.flush())
    log("listening on 127.0.0.1:%d" % srv.getsockname()[1])
    while True:
        conn, _ = srv.accept()
        conn.settimeout(60)
        try:
            session(conn, args.root, args.keep, log)
            log("session ended")
        except (Desync, OSError, ElementTree.ParseError, AttributeError) as ex:
            log("session failed: %s" % ex)
        finally:
            conn.close()
        if args.once:
            break


if __name__ == "__main__":
    main()
