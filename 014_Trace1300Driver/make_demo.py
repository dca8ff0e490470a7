# Writes Demo.demo, the recorded data the simulated GC (OperationMode Simulation) replays: the
# DemoFile layout (channel count, per channel its number and rate; then packets: Int32 length,
# channel byte, big-endian Int32 index of the first point and big-endian floats).
import math, struct, sys
with open(sys.argv[1] if len(sys.argv) > 1 else 'Demo.demo', 'wb') as f:
    f.write(struct.pack('<B', 2))
    f.write(struct.pack('<Bh', 1, 10))
    f.write(struct.pack('<Bh', 2, 10))
    for p in range(60):
        for ch, (top, at) in ((1, (800.0, 150)), (2, (300.0, 320))):
            vals = [100.0 * ch + top * math.exp(-(((p * 10 + i) - at) / 12.0) ** 2) for i in range(10)]
            payload = struct.pack('>i', p * 10) + b''.join(struct.pack('>f', v) for v in vals)
            f.write(struct.pack('<iB', len(payload), ch))
            f.write(payload)
