#!/usr/bin/env python3
"""Stand-in serial devices of the terminal: the receipt printer with its magnetic-stripe reader
(COM5:), the CDMA and GSM modems (COM1:, COM7:, VCA2:) and the external PIN pad (COM8:). The real
devices cannot be had on this machine; each stand-in sits at the device end of a socat pty pair
whose other end the port of OpenNETCFbyWELBEZO opens (WIC_<port>), and speaks the protocol the
port's code shows (shared/gaps/hardware.md, section 5).

  devices.py printer DEVICE PRINTED_FILE [CARD_FILE [PAPER_LINES]]
  devices.py modem DEVICE
  devices.py pinpad DEVICE

printer: takes print frames (02 '2' len_lo len_hi payload LRC 03, read by their length), answers
  DATA_ACK, then PRINT_ACK once printed; a bad LRC is answered DATA_NACK 9, no paper PRINT_NACK 1.
  Printed lines are appended to PRINTED_FILE (a barcode or bitmap as one line in brackets, a paper
  feed as an empty line). When the host enables the reader (GS 'T' mask), the card in CARD_FILE
  (line 1, 2, 3 = track 1, 2, 3) is swiped: each track the mask asks for goes out as its own frame.
  PAPER_LINES, when given, is the paper left on the roll, in lines.
modem: answers AT commands ending in CR with the echo, the value, then OK (echo \\r\\n value
  \\r\\n\\r\\n OK); unknown commands with ERROR; SMS through AT+CMGS and its "> " prompt; calls with ATD, ATH.
pinpad: a frame ends with the XOR of its bytes; each frame that checks is answered with the same
  bytes; the line sync 42 C0 00 82 is taken without answer.
Prints "ready" on stdout once the device end is open.
"""
import os
import re
import sys
import time
import tty

STX, ETX = 0x02, 0x03


def xor(data):
    value = 0
    for b in data:
        value ^= b
    return value


class Line:
    def __init__(self, path):
        self.fd = os.open(path, os.O_RDWR | os.O_NOCTTY)
        tty.setraw(self.fd)

    def read(self):
        """The bytes the host sent; the program ends when the pty pair goes away."""
        try:
            data = os.read(self.fd, 4096)
        except OSError:
            data = b""
        if not data:
            sys.exit(0)
        return data

    def send(self, data, gap=0.1):
        """One reply per write, with a gap after it, so the host reads each reply on its own."""
        os.write(self.fd, bytes(data))
        time.sleep(gap)


def frame(kind, payload=b""):
    head = bytes([kind, len(payload) & 0xFF, len(payload) >> 8]) + payload
    return bytes([STX]) + head + bytes([xor(head), ETX])


def printer(line, printed_file, card_file=None, paper=None):
    paper = None if paper is None else int(paper)
    text = bytearray()
    banks = {}
    buffer = b""

    def out(printed):
        nonlocal paper
        if paper is not None:
            if paper <= 0:
                return False
            paper -= 1
        with open(printed_file, "a", encoding="latin-1") as f:
            f.write(printed + "\n")
        return True

    def run(p):
        """Prints one payload; returns (fed paper ok, only set the reader, reader mask)."""
        i, only_reader, mask = 0, True, None
        while i < len(p):
            b, c = p[i], p[i + 1] if i + 1 < len(p) else 0
            if b == 0x1D and c == 0x54:
                mask, i = p[i + 2], i + 3
                continue
            only_reader = False
            if b == 0x0A:
                if not out(text.decode("latin-1")):
                    return False, False, mask
                text.clear()
                i += 1
            elif b == 0x1B and c == 0x2A:
                size = p[i + 2] | p[i + 3] << 8
                if not out("[bitmap 384x%d]" % (size // 48)):
                    return False, False, mask
                i += 4 + size
            elif b == 0x1B and c == 0x29:
                size = p[i + 3] | p[i + 4] << 8
                banks[p[i + 2]] = size
                i += 5 + size
            elif b == 0x1B and c == 0x2B:
                if not out("[bitmap 384x%d]" % (banks.get(p[i + 2], 0) // 48)):
                    return False, False, mask
                i += 3
            elif b == 0x1B and c == 0x52:
                if not out(""):
                    return False, False, mask
                i += 2
            elif b == 0x1B and c in (0x20, 0x21, 0x33, 0x61, 0x71):
                i += 3
            elif b == 0x1B:
                i += 2
            elif b == 0x1D and c == 0x6B:
                end = p.index(0, i + 3)
                if not out("[barcode %s]" % p[i + 3:end].decode("latin-1")):
                    return False, False, mask
                i = end + 1
            elif b == 0x1D and c == 0x4C:
                i += 4
            elif b == 0x1D:
                i += 3
            else:
                text.append(b)
                i += 1
        return True, only_reader, mask

    def swipe(mask):
        if not card_file or not os.path.exists(card_file):
            return
        with open(card_file, encoding="latin-1") as f:
            tracks = f.read().split("\n")
        for bit, kind, number in ((1, 0x37, 0), (2, 0x35, 1), (4, 0x36, 2)):
            if mask & bit and number < len(tracks) and tracks[number]:
                line.send(frame(kind, tracks[number].encode("latin-1")))

    while True:
        buffer += line.read()
        while True:
            start = buffer.find(bytes([STX]))
            if start < 0 or len(buffer) < start + 4:
                break
            buffer = buffer[start:]
            size = buffer[2] | buffer[3] << 8
            if len(buffer) < size + 6:
                break
            head, lrc, end = buffer[1:size + 4], buffer[size + 4], buffer[size + 5]
            buffer = buffer[size + 6:]
            if end != ETX or lrc != xor(head):
                line.send(frame(0x34, b"\x09"))
            elif head[0] == 0x30:
                line.send(frame(0x31, b"X1.0-STANDIN\x20"))
            elif head[0] == 0x32:
                line.send(frame(0x33))
                fed, only_reader, mask = run(head[3:])
                if not fed:
                    line.send(frame(0x39, b"\x01"))
                elif not only_reader:
                    line.send(frame(0x38))
                if mask:
                    swipe(mask)


MODEM = {
    "AT$PHONENUM?": "01012345678",
    "AT+CGSN": "350000000000019",
    "AT^SCID": "^SCID: 89820000000000000019",
    "AT+CPIN?": "+CPIN: READY",
}
RSSI = 20  # +CSQ figure, 0-31: -113 + 2 * RSSI dBm


def modem(line):
    buffer, phonebook, message_to, sent = b"", {}, None, 0
    while True:
        buffer += line.read()
        while True:
            if message_to is not None:
                end = buffer.find(b"\x1a")
                if end < 0:
                    break
                sent += 1
                body, buffer, message_to = buffer[:end], buffer[end + 1:], None
                line.send(body + b"\r\n+CMGS: %d\r\n\r\nOK\r\n" % sent)
                continue
            end = buffer.find(b"\r")
            if end < 0:
                break
            echo, buffer = buffer[:end], buffer[end + 1:]
            command = echo.decode("latin-1").strip().upper()
            value, result = None, "OK"
            if command in MODEM:
                value = MODEM[command]
            elif command == "AT+CSQ":
                value = "+CSQ: %d,99" % RSSI
            elif command == "AT$BWCAI=9?":
                value = str(-113 + 2 * RSSI)
            elif command == "AT$PING?":
                value = "%d,%d" % (min(5, RSSI // 6), -113 + 2 * RSSI)
            elif command == "AT$BWMODEM=4?":
                value = time.strftime("%Y%m%d%H%M%S")
            elif command.startswith("AT+CPBW="):
                number = re.search(r"['\"]([^'\"]*)['\"]", command)
                phonebook[1] = number.group(1) if number else ""
            elif command.startswith("AT+CPBR="):
                entry = int(command[8:] or 0)
                if entry in phonebook:
                    value = '+CPBR: %d,"%s",145,"owner"' % (entry, phonebook[entry])
            elif command.startswith("AT+CMGS="):
                message_to = command[8:]
                line.send(echo + b"\r\r\n> ")
                continue
            elif not (command in ("AT", "AT+CNUM", "ATH", "AT+CHUP", "ATE1") or command.startswith("ATD")):
                result = "ERROR"
            reply = echo + b"\r\r\n"
            if value is not None:
                reply += value.encode("latin-1") + b"\r\n\r\n"
            line.send(reply + result.encode() + b"\r\n")


SYNC = bytes([0x42, 0xC0, 0x00, 0x82])


def pinpad(line):
    while True:
        data = line.read()
        if data.startswith(SYNC):
            data = data[len(SYNC):]
        if len(data) > 1 and xor(data[:-1]) == data[-1]:
            line.send(data)


if __name__ == "__main__":
    device, path, arguments = sys.argv[1], sys.argv[2], sys.argv[3:]
    port = Line(path)
    print("ready", flush=True)
    {"printer": printer, "modem": modem, "pinpad": pinpad}[device](port, *arguments)
