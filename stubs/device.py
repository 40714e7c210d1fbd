#!/usr/bin/python3
"""Stand-in for the measuring device (a host these machines lack).

It runs on the far end of a pseudo-terminal pair made by socat and talks over stdin/stdout:
  socat PTY,link=/dev/ttyUSB0,raw,echo=0 EXEC:"/usr/bin/python3 stubs/device.py"
It answers at every baud rate, since a pty carries no line speed. As the device's USB serial link
sends in packets, its replies are held until its input has been quiet for 20 ms and then go out in
one piece: the replies to two commands written back to back arrive together.

State it keeps: the mode (APP, or BOOT after BLI), the firmware version and image it holds, and
its parameter lines. A flash (BLE, BLD blocks, ENX + descriptor) is checked: the checksum and
payload length in the descriptor must match the S3 records received, else NAK; a data block that
holds a NUL byte, which S-record text never has, gets NAK. After a good
flash the device returns to APP mode with the firmware version taken from the first text
"V<digits>.<digits>" in the image's data bytes (the version stays when the image has none), and
its parameter line "firmware;<x>" follows it.

Parameter upload check: a line "device;<x>" must name this device's line (--device-line), else
error code 1; a line "firmware;<x>" must name its firmware version, else error code 2.
"""
import argparse
import os
import re
import select
import time

ACK = b"\x06\r\n"
NAK = b"\x15\r\n"
QUIET = 0.02  # seconds of quiet input before the held replies are written


def parse_args():
    p = argparse.ArgumentParser()
    p.add_argument("--brand", default="4", help="brand name or number (fourth ENQ field)")
    p.add_argument("--device-id", default="1", help="device id name or number (fifth ENQ field)")
    p.add_argument("--bootloader", default="1.02")
    p.add_argument("--firmware", default="1.20")
    p.add_argument("--serial", default="40001234", help="serial number; empty sends five fields")
    p.add_argument("--device-line", default="TPG361")
    p.add_argument("--params", help="file with the parameter lines the device starts with")
    p.add_argument("--nak-checksum", action="store_true", help="answer NAK to every ENX descriptor")
    p.add_argument("--nak-enq", action="store_true", help="answer NAK to ENQ in place of the version line")
    return p.parse_args()


class Device:
    def __init__(self, args):
        self.args = args
        self.mode = "APP"
        self.firmware = args.firmware
        self.image = b""
        self.received = b""
        self.after_bli = False
        if args.params:
            with open(args.params) as f:
                self.params = [line.rstrip("\r\n") for line in f if line.strip()]
        else:
            self.params = ["device;%s" % args.device_line, "firmware;%s" % args.firmware,
                           "unit;mbar", "setpoint1;1.0E-3", "setpoint2;5.0E-2"]
        self.param_out = None   # lines still to send during a download
        self.param_in = None    # lines taken during an upload
        self.error_code = 0
        self.binary = None      # (what, count) while raw bytes are expected
        self.buf = b""

    def version_line(self):
        fields = [self.mode, self.args.bootloader, self.firmware, self.args.brand, self.args.device_id]
        if self.args.serial:
            fields.append(self.args.serial)
        return (",".join(fields) + "\r\n").encode("ascii")

    def feed(self, data, out):
        self.buf += data
        while self.buf:
            if self.binary:
                what, count = self.binary
                if len(self.buf) < count:
                    return
                chunk, self.buf = self.buf[:count], self.buf[count:]
                self.binary = None
                self.on_binary(what, chunk, out)
                continue
            first = self.buf[0:1]
            if first in (b"\x05", b"\x06", b"\x0e", b"\x0f"):
                self.buf = self.buf[1:]
                self.on_control(first, out)
                continue
            end = self.buf.find(b"\n")
            if end < 0:
                return
            line, self.buf = self.buf[:end + 1], self.buf[end + 1:]
            self.on_line(line, out)

    def on_control(self, char, out):
        if char == b"\x05":
            if self.after_bli:
                self.after_bli = False
                time.sleep(0.3)  # the bootloader starts at 1000000 baud
                out(b"RDY\r\n")
            else:
                out(NAK if self.args.nak_enq else self.version_line())
        elif char == b"\x0e":
            if self.param_in is not None and self.error_code:
                out(b"%d\n" % self.error_code)
            else:
                self.param_out = list(self.params)
                out(b"%03d\n" % len(self.param_out))
        elif char == b"\x06":
            if self.param_out:
                out(self.param_out.pop(0).encode("latin-1") + b"\n")
            else:
                out(b"\x03")
        elif char == b"\x0f":
            self.param_in = []
            self.error_code = 0
            out(b"\x06")

    def on_line(self, line, out):
        text = line.decode("latin-1").rstrip("\r\n")
        self.after_bli = False
        if text == "BLV":
            out(ACK)
        elif text == "BLI":
            self.mode = "BOOT"
            self.after_bli = True
            out(ACK)
        elif text == "BLE":
            if self.mode != "BOOT":
                out(NAK)
                return
            self.image = b""
            self.received = b""
            out(ACK)
        elif text == "BLD":
            self.binary = ("length", 2)
            out(ACK)
        elif text == "ENX":
            self.binary = ("descriptor", 9)
            out(ACK)
        elif text == "par;":
            self.param_in = None
            self.error_code = 0
            out(b"\x06")
        elif text == "end;":
            if self.param_in and not self.error_code:
                self.params = self.param_in
            self.param_in = None
            out(b"\x06")
        elif self.param_in is not None:
            self.on_param_line(text, out)
        else:
            out(NAK)

    def on_param_line(self, text, out):
        key, _, value = text.partition(";")
        if key == "device" and value != self.args.device_line:
            self.error_code = 1
        elif key == "firmware" and value != self.firmware:
            self.error_code = 2
        if self.error_code:
            out(b"\x15")
        else:
            self.param_in.append(text)
            out(b"\x06")

    def on_binary(self, what, chunk, out):
        if what == "length":
            self.binary = ("data", (chunk[0] << 8) | chunk[1])
            out(ACK)
        elif what == "data":
            if b"\x00" in chunk:
                out(NAK)  # a NUL byte is no part of S-record text
                return
            self.received += chunk
            out(ACK)
        elif what == "descriptor":
            checksum, payload, data = self.check_image()
            expected = checksum.to_bytes(4, "big") + b"," + payload.to_bytes(4, "big")
            if self.args.nak_checksum or chunk != expected:
                out(NAK)
                return
            self.image = data
            found = re.search(rb"V(\d+\.\d+)", data)
            if found:
                self.firmware = found.group(1).decode("ascii")
                self.params = [("firmware;" + self.firmware) if line.startswith("firmware;") else line
                               for line in self.params]
            self.mode = "APP"
            out(ACK)

    def check_image(self):
        """Sums the S3 records received: each 4 data bytes read as a little-endian word."""
        checksum = 0
        payload = 0
        data = b""
        for record in self.received.split(b"\r\n"):
            if not record.startswith(b"S3"):
                continue
            count = int(record[2:4], 16)
            hexdata = record[12:12 + count * 2 - 10]
            raw = bytes.fromhex(hexdata.decode("ascii"))
            data += raw
            payload += len(raw)
            for i in range(0, len(raw) - 3, 4):
                checksum = (checksum + int.from_bytes(raw[i:i + 4], "little")) & 0xFFFFFFFF
        return checksum, payload, data


def main():
    device = Device(parse_args())

    held = []

    def out(data):
        held.append(data)

    while True:
        if held and not select.select([0], [], [], QUIET)[0]:
            os.write(1, b"".join(held))
            del held[:]
            continue
        data = os.read(0, 4096)
        if not data:
            break
        device.feed(data, out)


if __name__ == "__main__":
    main()
