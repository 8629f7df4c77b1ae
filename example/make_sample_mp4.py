#!/usr/bin/env python3
# Writes tiny MP4 headers (ftyp + moov: duration, one H.264 video track of a given size, no media
# data) into StreamingAssets/: enough for the decoder stand-in, which reads only the header.
import os
import struct


def box(kind, *payload):
    data = b"".join(payload)
    return struct.pack(">I", 8 + len(data)) + kind + data


def full(kind, flags, *payload):
    return box(kind, struct.pack(">I", flags), *payload)


MATRIX = struct.pack(">9I", 0x10000, 0, 0, 0, 0x10000, 0, 0, 0, 0x40000000)


def mp4(seconds, width, height):
    ms = seconds * 1000
    mvhd = full(b"mvhd", 0, struct.pack(">IIII", 0, 0, 1000, ms), struct.pack(">IH10x", 0x10000, 0x100), MATRIX, bytes(24), struct.pack(">I", 2))
    tkhd = full(b"tkhd", 3, struct.pack(">IIIII8xHHH2x", 0, 0, 1, 0, ms, 0, 0, 0), MATRIX, struct.pack(">II", width << 16, height << 16))
    mdhd = full(b"mdhd", 0, struct.pack(">IIIIHH", 0, 0, 1000, ms, 0x55C4, 0))
    hdlr = full(b"hdlr", 0, struct.pack(">I4s12x", 0, b"vide"), b"VideoHandler\0")
    avc1 = box(b"avc1", bytes(6), struct.pack(">H16xHHII4xH32xHh", 1, width, height, 0x480000, 0x480000, 1, 24, -1))
    stbl = box(b"stbl", full(b"stsd", 0, struct.pack(">I", 1), avc1), full(b"stts", 0, bytes(4)), full(b"stsc", 0, bytes(4)),
               full(b"stsz", 0, bytes(8)), full(b"stco", 0, bytes(4)))
    minf = box(b"minf", full(b"vmhd", 1, bytes(8)), box(b"dinf", full(b"dref", 0, struct.pack(">I", 1), full(b"url ", 1))), stbl)
    trak = box(b"trak", tkhd, box(b"mdia", mdhd, hdlr, minf))
    return box(b"ftyp", b"isom", struct.pack(">I", 0x200), b"isomavc1") + box(b"moov", mvhd, trak)


folder = os.path.join(os.path.dirname(os.path.abspath(__file__)), "StreamingAssets")
os.makedirs(folder, exist_ok=True)
for name, seconds, width, height in [("3.mp4", 30, 1920, 1080), ("ed_1024_512kb.mp4", 20, 1280, 720)]:
    with open(os.path.join(folder, name), "wb") as f:
        f.write(mp4(seconds, width, height))
