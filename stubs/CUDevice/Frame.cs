// A plain stand-in for the WX-CX200 CU device, for development and tests.
// Framing, both ways: LEN(2, LE) = n+3 | BLOCK_NO | BLOCK_CNT | DATA(n) | XOR of all preceding bytes.
namespace CUDevice;

public static class Frame
{
    public const int MaxData = 1019;

    /// <summary>Frames a telegram; over 1019 bytes it is split into blocks 1..N of N.</summary>
    public static byte[] Build(byte[] telegram)
    {
        var outp = new List<byte>();
        int count = (telegram.Length + MaxData - 1) / MaxData;
        for (int b = 0, pos = 0; b < count; b++)
        {
            int n = Math.Min(MaxData, telegram.Length - pos);
            var f = new byte[n + 5];
            f[0] = (byte)(n + 3); f[1] = (byte)((n + 3) >> 8);
            f[2] = (byte)(b + 1); f[3] = (byte)count;
            Array.Copy(telegram, pos, f, 4, n);
            for (int i = 0; i < n + 4; i++) f[n + 4] ^= f[i];
            outp.AddRange(f);
            pos += n;
        }
        return outp.ToArray();
    }
}

/// <summary>Stream parser with the PC's receive rules: bad LEN or XOR drops one byte and
/// resynchronises, BLOCK_CNT 0 is discarded, multi-block telegrams need consecutive blocks.</summary>
public class FrameParser
{
    private readonly List<byte> buf = new();
    private readonly List<byte> partial = new();
    private int curNo, curCnt;
    private DateTime waitSince = DateTime.MinValue;

    public List<byte[]> Feed(byte[] data, int len)
    {
        for (int i = 0; i < len; i++) buf.Add(data[i]);
        var result = new List<byte[]>();
        while (buf.Count >= 2)
        {
            int L = buf[0] | (buf[1] << 8);
            if (L < 3 || L > 1022) { buf.RemoveAt(0); continue; }
            if (buf.Count < L + 2)
            {
                if (waitSince == DateTime.MinValue) waitSince = DateTime.UtcNow;
                else if ((DateTime.UtcNow - waitSince).TotalMilliseconds > 5000) { buf.RemoveAt(0); waitSince = DateTime.MinValue; continue; }
                break;
            }
            waitSince = DateTime.MinValue;
            byte x = 0;
            for (int i = 0; i < L + 1; i++) x ^= buf[i];
            if (x != buf[L + 1]) { buf.RemoveAt(0); continue; }
            byte no = buf[2], cnt = buf[3];
            var d = buf.GetRange(4, L - 3).ToArray();
            buf.RemoveRange(0, L + 2);
            if (curCnt == 0)
            {
                if (cnt == 1) result.Add(d);
                else if (cnt > 1) { partial.Clear(); partial.AddRange(d); curNo = no; curCnt = cnt; }
            }
            else if (no == curNo + 1 && cnt == curCnt)
            {
                partial.AddRange(d); curNo = no;
                if (curNo == curCnt) { result.Add(partial.ToArray()); partial.Clear(); curNo = curCnt = 0; }
            }
            else { partial.Clear(); curNo = curCnt = 0; }
        }
        return result;
    }
}
