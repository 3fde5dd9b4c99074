#!/usr/bin/env python3
"""Stand-in for a laser distance meter on a serial port.

Opens a pseudo-terminal, links PATH to it and answers the device's wire protocol
(ASCII lines ending CR LF): ID -> ID;<name>;<type>;<number>, MEAS -> VAL;<cm>;<degC>,
LON/LOFF -> OK;<command>, anything else -> ERR;<line>.
Standard input is the keypad: "d <cm>" sets the distance it sees, "m" presses the measure
key (KEY;1 then VAL;...), "k <n>" presses key n. It keeps running when its input ends and
removes the link when it exits.

usage: laserdevice.py PATH NAME TYPE NUMBER DISTANCE_CM
"""
import os
import select
import signal
import sys
import tty

TEMPERATURE = 20.0


def main():
    path, name, dtype, number, distance = sys.argv[1:6]
    distance = float(distance)
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(path):
        os.remove(path)
    os.symlink(os.ttyname(slave), path)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))

    def send(line):
        os.write(master, (line + "\r\n").encode("ascii"))

    def value():
        send("VAL;%.1f;%.1f" % (distance, TEMPERATURE))

    inputs = [master, sys.stdin.fileno()]
    pending = b""
    keys = b""
    print("ready", path, flush=True)
    try:
        while True:
            for fd in select.select(inputs, [], [])[0]:
                if fd == master:
                    pending += os.read(master, 1024)
                    while b"\n" in pending:
                        line, pending = pending.split(b"\n", 1)
                        line = line.decode("ascii", "replace").strip()
                        if line == "ID":
                            send("ID;%s;%s;%s" % (name, dtype, number))
                        elif line == "MEAS":
                            value()
                        elif line in ("LON", "LOFF"):
                            send("OK;" + line)
                        elif line:
                            send("ERR;" + line)
                    continue
                data = os.read(fd, 1024)
                if not data:
                    inputs.remove(fd)
                keys += data
                while b"\n" in keys:
                    line, keys = keys.split(b"\n", 1)
                    words = line.decode("ascii", "replace").split() or [""]
                    if words[0] == "d":
                        distance = float(words[1])
                    elif words[0] == "m":
                        send("KEY;1")
                        value()
                    elif words[0] == "k":
                        send("KEY;%d" % int(words[1]))
    except KeyboardInterrupt:
        pass
    finally:
        if os.path.islink(path):
            os.remove(path)


if __name__ == "__main__":
    main()
