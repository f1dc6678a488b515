// A plain stand-in for the WX-CX200 CU device, for development and tests.
// TCP server on 127.0.0.1: one client at a time, accepts again and again, one reply frame per reply.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CUDevice;

public class CUDeviceServer : IDisposable
{
    private class Conn { public TcpClient Client; public NetworkStream Stream; public readonly object SendLock = new(); }

    private readonly object sync = new();
    private readonly List<byte> codes = new();
    private TcpListener listener;
    private volatile Conn conn;
    private Timer monitorTimer;
    private Conn monitorConn;
    private int monitorGen, incomCheckGen, csCheckGen;
    private byte monitorCS, monitorTarget;

    public CUDeviceServer(int port, bool loaderMode = false) { Port = port; LoaderMode = loaderMode; }

    public int Port { get; private set; }
    public bool LoaderMode { get; set; }
    /// <summary>false: read and drop commands without replying (for timeout tests).</summary>
    public bool Answer { get; set; } = true;
    /// <summary>SendLog: announce all records but send only the first AE notification.</summary>
    public bool StallLog { get; set; }
    /// <summary>Version-up: the next data chunk arrives with a flipped byte (a transmission error).</summary>
    public bool CorruptNextChunk { get; set; }
    /// <summary>The device state; lock it when read from another thread.</summary>
    public CUState State { get; } = new CUState();
    /// <summary>Command codes received, in order (a copy).</summary>
    public List<byte> ReceivedCodes { get { lock (codes) return new List<byte>(codes); } }
    public bool IsClientConnected { get { var c = conn; return c != null && c.Client.Connected; } }

    /// <summary>Listens on 127.0.0.1:Port (port 0 picks a free one and sets Port).</summary>
    public void Start()
    {
        lock (sync)
        {
            if (listener != null) return;
            var l = new TcpListener(IPAddress.Loopback, Port);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            listener = l;
            new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "CUDevice accept" }.Start();
        }
    }

    /// <summary>Closes the listener and any client; Start() may be called again.</summary>
    public void Stop()
    {
        lock (sync) { listener?.Stop(); listener = null; }
        StopMonitor();
        Drop(conn);
    }

    public void Dispose() => Stop();

    /// <summary>Frames and sends an unsolicited telegram to the connected client.</summary>
    public void SendTelegram(byte[] telegram) => Send(conn, telegram);

    /// <summary>Sends AC csNo reason for the running monitor and stops it.</summary>
    public void AbortMonitor(byte reason)
    {
        Conn c; byte cs;
        lock (sync) { c = monitorConn; cs = monitorCS; }
        if (c == null) return;
        StopMonitor();
        Send(c, new byte[] { 0xAC, cs, reason });
    }

    private void AcceptLoop(TcpListener l)
    {
        while (true)
        {
            TcpClient c;
            try { c = l.AcceptTcpClient(); } catch { return; }
            var nc = new Conn { Client = c, Stream = c.GetStream() };
            var old = conn;
            conn = nc;
            Drop(old);
            new Thread(() => ReadLoop(nc)) { IsBackground = true, Name = "CUDevice client" }.Start();
        }
    }

    private void ReadLoop(Conn c)
    {
        var parser = new FrameParser();
        var buf = new byte[4096];
        try
        {
            int n;
            while ((n = c.Stream.Read(buf, 0, buf.Length)) > 0)
                foreach (var t in parser.Feed(buf, n))
                {
                    try { if (t.Length > 0) Handle(c, t); }
                    catch (Exception e) { Console.Error.WriteLine("CU stand-in: " + e); }
                }
        }
        catch { }   // link closed
        Drop(c);
    }

    private void Drop(Conn c)
    {
        if (c == null) return;
        if (conn == c) conn = null;
        bool mon;
        lock (sync) mon = monitorConn == c;
        if (mon) StopMonitor();
        try { c.Client.Close(); } catch { }
    }

    private void Send(Conn c, params byte[][] telegrams)
    {
        if (c == null || c != conn || telegrams.Length == 0) return;
        var data = telegrams.SelectMany(Frame.Build).ToArray();
        try { lock (c.SendLock) c.Stream.Write(data, 0, data.Length); } catch { }
    }

    private static void After(int ms, Action a) =>
        Task.Delay(ms).ContinueWith(_ => { try { a(); } catch (Exception e) { Console.Error.WriteLine(e); } });

    private static byte[] Tel(byte code, IEnumerable<byte> rest) => new[] { code }.Concat(rest).ToArray();

    private void Handle(Conn c, byte[] t)
    {
        lock (codes) codes.Add(t[0]);
        if (!Answer) return;
        byte At(int i) => i < t.Length ? t[i] : (byte)0;
        byte[] Bytes(int off, int len) => Enumerable.Range(off, len).Select(At).ToArray();
        var s = State;
        var outs = new List<byte[]>();
        Action after = null;
        lock (s)
        {
            bool CSOk(int no) => no >= 1 && no <= 12 && s.CS[no - 1].Status == 1;
            bool IncomOk(int no) => no >= 1 && no <= 100 && s.Incom[no - 1].Registered;
            byte R(bool ok, Action change) { if (!ok) return 1; change(); return 0; }
            byte no = At(1), st = At(2);
            switch (t[0])
            {
                case 0x80: outs.Add(new byte[] { 0xC8, R(IncomOk(no), () => s.Unregister(no)) }); break;
                case 0x81:
                    if (no > 1) { outs.Add(new byte[] { 0xB2, no, 1 }); break; }
                    s.RegisteredStatus = no;
                    outs.Add(new byte[] { 0xB2, no, 0 });
                    outs.Add(new byte[] { 0xC3, no });
                    if (no == 1) after = () => After(300, () => RegisterOne(c));
                    break;
                case 0x82: outs.Add(new byte[] { 0xB3, no, R(no >= 1 && no <= 3, () => s.Mode = no) }); break;
                case 0x83:
                    for (int i = 0; i < 100; i++)
                        if (s.Incom[i].Registered) s.Incom[i].Group = (byte)((At(1 + i / 8) >> (i % 8) & 1) != 0 ? 2 : 1);
                    outs.Add(new byte[] { 0xB4, 0 });
                    break;
                case 0x84: s.ResetSettings(); outs.Add(new byte[] { 0xCA, 0 }); break;
                case 0x85:
                    s.ResetSettings();
                    for (int i = 1; i <= 100; i++) s.Unregister(i);
                    foreach (var cs in s.CS) cs.Name = new byte[32];
                    outs.Add(new byte[] { 0xCB, 0 });
                    break;
                case 0x86: outs.Add(new byte[] { 0xD1, (byte)(LoaderMode ? 0 : 1) }); break;
                case 0x87:
                    outs.Add(new byte[] { 0xCC, R(IncomOk(no) && s.VoiceCalls.Any(v => v.UnitNo == no),
                        () => s.VoiceCalls.RemoveAll(v => v.UnitNo == no)) });
                    break;
                case 0x88:
                    {
                        byte cs = no, target = At(3);
                        if (st == 1)
                        {
                            bool ok = CSOk(cs) && target <= 1;
                            if (ok) after = () => StartMonitor(c, cs, target);
                            outs.Add(new byte[] { 0xB5, (byte)(ok ? 0 : 1) });
                        }
                        else if (st == 0) { after = StopMonitor; outs.Add(new byte[] { 0xB5, 0 }); }
                        else outs.Add(new byte[] { 0xB5, 1 });
                        break;
                    }
                case 0x89:
                    {
                        byte r = 1;
                        if (st == 1 && IncomOk(no))
                        {
                            r = 0; s.LivingCheckIncom = no;
                            int gen = ++incomCheckGen;
                            after = () => After(1000, () => EndCheck(c, gen, true));
                        }
                        else if (st == 0) { r = 0; s.LivingCheckIncom = 0; incomCheckGen++; }
                        outs.Add(new byte[] { 0xAA, no, st, r });
                        break;
                    }
                case 0x8A:
                    {
                        byte r = 1;
                        if (st == 1 && CSOk(no))
                        {
                            r = 0; s.LivingCheckCS = no;
                            int gen = ++csCheckGen;
                            after = () => After(1000, () => EndCheck(c, gen, false));
                        }
                        else if (st == 0) { r = 0; s.LivingCheckCS = 0; csCheckGen++; }
                        outs.Add(new byte[] { 0xAB, no, st, r });
                        break;
                    }
                // A name that does not fit its 32 bytes makes the telegram longer: refused.
                case 0x8B: outs.Add(new byte[] { 0xCD, R(IncomOk(no) && t.Length == 34, () => s.Incom[no - 1].Name = Bytes(2, 32)) }); break;
                case 0x8C: outs.Add(new byte[] { 0xCE, R(CSOk(no) && t.Length == 34, () => s.CS[no - 1].Name = Bytes(2, 32)) }); break;
                case 0x8D:
                    {
                        var recs = s.Log.Select(l => l.ToBytes()).ToList();
                        outs.Add(Tel(0xAF, new byte[] { 0 }.Concat(BitConverter.GetBytes((ushort)recs.Count))
                            .Concat(BitConverter.GetBytes(s.TimeCounter))));
                        for (int i = 0; i < recs.Count && !(StallLog && i > 0); i += 63)
                            outs.Add(Tel(0xAE, recs.Skip(i).Take(63).SelectMany(r => r)));
                        break;
                    }
                case 0x8E:
                    {
                        var text = t.Skip(1).Reverse().SkipWhile(b => b == 0).Reverse();
                        outs.Add(Tel(0xB0, Encoding.ASCII.GetBytes("OK ").Concat(text)));
                        break;
                    }
                case 0x8F:
                    for (int i = 0; i < 3; i++)
                    {
                        s.LineInDistri[i] = At(1 + i);
                        if (At(4 + i) != 0xFF) s.LineInNoise[i] = At(4 + i);
                        s.LineOutSource[i] = At(7 + i);
                    }
                    outs.Add(new byte[] { 0xC7, 0 });
                    break;
                case 0x90: outs.Add(new byte[] { 0xC1, R(CSOk(no), () => s.CS[no - 1].TxPower = st) }); break;
                case 0x91: outs.Add(new byte[] { 0xB9 }); outs.Add(Tel(0xB8, s.BuildSyncData())); break;
                case 0x92: outs.Add(new byte[] { 0xBA, no }); break;
                case 0x93: break;   // CommandCheck: no reply
                case 0x97:
                    {
                        int vol = no & 7;
                        outs.Add(new byte[] { 0xBF, R(vol >= 1 && vol <= 3, () => { s.ToneVolume = (byte)vol; s.Beep = (byte)((no >> 3) & 1); }) });
                        break;
                    }
                case 0x98:
                    {
                        bool ok = t.Length >= 12 && no >= 1 && no <= 3 && st >= 1 && st <= 4;
                        if (ok)
                        {
                            s.VupUnit = no; s.VupTarget = st;
                            s.VupCheckSum = BitConverter.ToUInt16(t, 3); s.VupSize = BitConverter.ToUInt32(t, 5);
                            s.VupVersion = Bytes(9, 3); s.VupData.Clear(); s.VupStarted = true;
                            after = () => After(300, () => Send(c, new byte[] { 0xD3, 0 }));
                        }
                        outs.Add(new byte[] { 0xC4, (byte)(ok ? 0 : 1) });
                        break;
                    }
                case 0x9A: outs.Add(new byte[] { 0xC6, R(no <= 2, () => s.DNR = no) }); break;
                case 0x9B:
                    if (CorruptNextChunk && t.Length > 1) { t[1] ^= 0xFF; CorruptNextChunk = false; }
                    outs.Add(new byte[] { 0xD2, R(s.VupStarted, () => s.VupData.AddRange(t.Skip(1))) });
                    break;
                case 0x9C:
                    {
                        bool ok = s.VupStarted && s.VupData.Count == s.VupSize
                            && (ushort)s.VupData.Sum(b => (long)b) == s.VupCheckSum;
                        s.VupStarted = false;
                        byte unit = s.VupUnit;
                        if (ok && (unit == 1 || unit == 2)) after = () => After(1000, () => Reboot(c, unit));
                        outs.Add(new byte[] { 0xD4, (byte)(ok ? 0 : 1) });
                        break;
                    }
            }
        }
        Send(c, outs.ToArray());
        after?.Invoke();
    }

    /// <summary>Registration mode: gives the lowest unregistered handset a DECT id, on CS 1.</summary>
    private void RegisterOne(Conn c)
    {
        byte[] a5, a6;
        lock (State)
        {
            if (State.RegisteredStatus != 1) return;
            int i = Array.FindIndex(State.Incom, h => !h.Registered);
            if (i < 0) return;
            var h = State.Incom[i] = new Handset
            {
                DectId = new byte[] { 0x01, 0x02, 0x03, 0x04, (byte)(i + 1) },
                CSNo = 1, Battery = 5, RSSI = 4, BBICVer = new byte[] { 2, 1, 0 },
            };
            a5 = Tel(0xA5, new byte[] { 1, (byte)(i + 1) }.Concat(h.DectId));
            a6 = Tel(0xA6, new byte[] { 1, (byte)(i + 1) }.Concat(h.BBICVer));
        }
        Send(c, a5, a6);
    }

    private void EndCheck(Conn c, int gen, bool incom)
    {
        lock (State)
        {
            if (incom) { if (gen != incomCheckGen) return; State.LivingCheckIncom = 0; }
            else { if (gen != csCheckGen) return; State.LivingCheckCS = 0; }
        }
        Send(c, new byte[] { (byte)(incom ? 0xD0 : 0xCF) });
    }

    /// <summary>After a CU/CS version-up: drop the link and take no connections for ~2 s.</summary>
    private void Reboot(Conn c, byte unit)
    {
        lock (sync) { listener?.Stop(); listener = null; }
        After(2000, Start);
        if (unit == 2) LoaderMode = false;
        lock (State) { State.RegisteredStatus = 0; State.LivingCheckIncom = State.LivingCheckCS = 0; incomCheckGen++; csCheckGen++; }
        StopMonitor();
        Drop(c);
    }

    private void StartMonitor(Conn c, byte cs, byte target)
    {
        lock (sync)
        {
            monitorTimer?.Dispose();
            int gen = ++monitorGen;
            monitorConn = c; monitorCS = cs; monitorTarget = target;
            monitorTimer = new Timer(_ => MonitorTick(gen), null, 200, 200);
        }
        lock (State) State.MonitoringStatus = 1;
    }

    private void StopMonitor()
    {
        lock (sync) { monitorGen++; monitorTimer?.Dispose(); monitorTimer = null; monitorConn = null; }
        lock (State) State.MonitoringStatus = 0;
    }

    /// <summary>A2: bit (i % 12) of word (i / 12 % 5) for each handset i on the CS;
    /// A3: the RSSIs of the CS's handsets in number order, zero-padded to 10.</summary>
    private void MonitorTick(int gen)
    {
        Conn c; byte cs, target;
        lock (sync) { if (gen != monitorGen) return; c = monitorConn; cs = monitorCS; target = monitorTarget; }
        byte[] tel;
        lock (State)
        {
            var on = Enumerable.Range(0, 100).Where(i => State.Incom[i].CSNo == cs).ToList();
            if (target == 0)
            {
                var words = new ushort[5];
                foreach (var i in on) words[i / 12 % 5] |= (ushort)(1 << (i % 12));
                tel = Tel(0xA2, new[] { cs }.Concat(words.SelectMany(BitConverter.GetBytes)));
            }
            else tel = Tel(0xA3, new[] { cs }.Concat(on.Take(10).Select(i => State.Incom[i].RSSI)).Concat(new byte[10]).Take(11));
        }
        Send(c, tel);
    }
}
