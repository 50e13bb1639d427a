#!/usr/bin/env python3
"""Stand-in for the serial barcode scanner of the handhelds (LDX10/TDX20 on "COM1:", KDT900 on
"SCANNER_PORT", KDT3 on its own port name): makes a pseudo-terminal, links it as PORT in FOLDER (the
program's working folder) and sends each line written to the pipe FOLDER/<PORT without ':'>.scan (and
each line typed, when run in a terminal) to the program as one scan, with CR LF as the scanner does.
Mono needs LD_PRELOAD=libptyfix.so (stubs/scanner/ptyfix.c) to open a pty. Also makes the device files
the scan feedback writes to (coredll stand-in, $COREDLL_DEVROOT, default FOLDER), if missing.
Usage: feeder.py [PORT [FOLDER]] &   then: echo 0123456789012 > FOLDER/COM1.scan   (kill it to end)."""
import os
import pty
import select
import signal
import sys
import threading

# Device files of the feedback (DeviceWriter command and sound devices, the M7225 side scanner).
FEEDBACK_DEVICES = ["-217965961", "-217965957", "CKM1:"]


def main():
    port = sys.argv[1] if len(sys.argv) > 1 else "COM1:"
    folder = sys.argv[2] if len(sys.argv) > 2 else "."
    devroot = os.environ.get("COREDLL_DEVROOT") or folder
    for name in FEEDBACK_DEVICES:
        path = os.path.join(devroot, name)
        if not os.path.exists(path):
            open(path, "ab").close()

    master, slave = pty.openpty()
    link = os.path.join(folder, port)
    if os.path.lexists(link):
        os.unlink(link)
    os.symlink(os.ttyname(slave), link)

    def drain():
        # What the program writes to the scanner (its init sequence) is read and dropped.
        while True:
            r, _, _ = select.select([master], [], [], 0.5)
            if r:
                try:
                    os.read(master, 1024)
                except OSError:
                    return

    def feed(lines):
        for line in lines:
            code = line.strip("\r\n")
            if code:
                os.write(master, (code + "\r\n").encode("ascii", "replace"))

    def stop(signum, frame):
        sys.exit(0)

    pipe = os.path.join(folder, port.rstrip(":") + ".scan")
    if os.path.lexists(pipe):
        os.unlink(pipe)
    os.mkfifo(pipe)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    threading.Thread(target=drain, daemon=True).start()
    if sys.stdin.isatty():
        threading.Thread(target=feed, args=(sys.stdin,), daemon=True).start()
    print("scanner on %s (%s): write one barcode a line to %s" % (link, os.ttyname(slave), pipe),
          file=sys.stderr)
    try:
        while True:
            with open(pipe) as f:
                feed(f)
    finally:
        os.unlink(link)
        os.unlink(pipe)


if __name__ == "__main__":
    main()
