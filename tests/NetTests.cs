using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class NetTests : IDisposable {
    readonly List<Action> cleanup = new List<Action>();
    readonly List<int> seen = new List<int>();
    static GameContext game { get { return TestGame.game; } }
    static readonly byte[] END = { 0xf5, 0x88, 0x07 };

    // Tears down the connection, then what the test started.
    public void Dispose() {
        game.ReplaceNetState(1);
        TestGame.Frames();
        cleanup.ForEach(a => a());
    }

    // A fresh game as TestGame.Start makes it, against port, recording each netState value.
    void Start(int port, Action<ParamService> settings = null) {
        TestGame.Start(p => { p.ServerPort = port; if (settings != null) settings(p); },
            g => g.GetGroup(GameMatcher.NetState).OnEntityAdded += (_, e, i, c) => { lock (seen) seen.Add(((NetStateComponent)c).value); });
    }

    int[] Seen() { lock (seen) return seen.ToArray(); }

    // Runs frames until cond holds; false after ms.
    static bool Until(Func<bool> cond, int ms = 3000) {
        for (var sw = Stopwatch.StartNew(); !cond(); Thread.Sleep(10)) {
            if (sw.ElapsedMilliseconds > ms) return false;
            TestGame.Frames();
        }
        return true;
    }

    static int FreePort() {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        try { return ((IPEndPoint)l.LocalEndpoint).Port; } finally { l.Stop(); }
    }

    // A game started against a listener of the test.
    TcpListener Listen(Action<ParamService> settings = null) {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        cleanup.Add(l.Stop);
        Start(((IPEndPoint)l.LocalEndpoint).Port, settings);
        return l;
    }

    Socket Accept(TcpListener l) {
        Assert.True(Until(l.Pending));
        var s = l.AcceptSocket();
        s.NoDelay = true;
        s.ReceiveTimeout = 3000;
        cleanup.Add(s.Close);
        return s;
    }

    // The card server stand-in on a free port, its console output collected.
    class Server {
        public readonly int port = FreePort();
        public readonly Process p;
        readonly StringBuilder log = new StringBuilder();
        public Server(NetTests t, string args) {
            p = TestGame.Run("CardServer.exe", "--port " + port + " " + args);
            p.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            p.BeginOutputReadLine();
            t.cleanup.Add(() => { p.Kill(); p.WaitForExit(); });
            Assert.True(Until(() => Log.Contains("card server on")));
        }
        public string Log { get { lock (log) return log.ToString(); } }
    }

    static byte[] Bytes(params object[] parts) {
        return parts.SelectMany(x => x is string ? Encoding.ASCII.GetBytes((string)x) : (byte[])x).ToArray();
    }

    static byte[] Reply(string id, params byte[] body) { return Bytes(new byte[] { 0xbb, 0xcc, 0, 7 }, id, body); }

    static byte[] Deal(params byte[] codes) { return Bytes(new byte[] { 0xaa, 0x13, 0, 0xff }, codes, new byte[1]); }

    static byte[] Codes(int from, int n) { return Enumerable.Range(from, n).Select(c => (byte)c).ToArray(); }

    // Sends a packet alone (each Receive is one packet to the client), then a registration request:
    // its answer comes once the packet is handled.
    static byte[] Sync(Socket s, byte[] packet = null) {
        if (packet != null) { s.Send(packet); Thread.Sleep(100); }
        s.Send(Bytes(new byte[] { 0xaa, 0xdd, 0, 2 }, "SERVER01", END));
        var b = new byte[15];
        do for (int n = 0, r; n < 15; n += r) Assert.NotEqual(0, r = s.Receive(b, n, 15 - n, SocketFlags.None));
        while (b[3] != 3); // skips get-card requests
        return b;
    }

    static int[] Stored() {
        var data = new int[200];
        return data.Take(NetCardServer.Instance.get_update_data(data)).ToArray();
    }

    // The socket's peer closes it (a read timeout fails), and netState ends at end.
    void EndsAt(int end, Socket s) {
        while (s.Receive(new byte[100]) > 0) { }
        TestGame.Frames(2);
        Assert.True(end == game.netState.value, string.Join(",", Seen()));
    }

    [Fact]
    public void Start_with_the_server_up_connects_2_3_4_and_answers_its_registration() {
        var srv = new Server(this, "--no-deal");
        Start(srv.port);
        Assert.Equal(new[] { 2, 3, 4 }, Seen());
        Assert.True(Until(() => srv.Log.Contains("registered, id TABLE001")), srv.Log);
    }

    [Fact]
    public void Get_card_requests_every_5s_take_no_deal_as_nothing_and_decode_a_deal_moving_4_to_6() {
        var srv = new Server(this, "--no-deal");
        Start(srv.port);
        var sw = Stopwatch.StartNew();
        Assert.True(Until(() => srv.Log.Contains("no deal")), srv.Log);
        Assert.InRange(sw.ElapsedMilliseconds, 800, 2500); // the first after 1 s
        Thread.Sleep(200);
        TestGame.Frames();
        Assert.Equal(4, game.netState.value);
        Assert.Empty(Stored());

        srv.p.StandardInput.WriteLine(); // a new deal
        sw.Restart();
        Assert.True(Until(() => game.netState.value == 6, 7000), srv.Log);
        Assert.InRange(sw.ElapsedMilliseconds, 4000, 6000); // the next 5 s after the first
        var ids = Regex.Matches(srv.Log, @"  [ESWN]: (.*)").Cast<Match>().SelectMany(m => m.Groups[1].Value.Trim().Split(' ').Select(int.Parse));
        Assert.Equal(ids, Stored());
    }

    [Fact]
    public void Replies_decode_in_side_blocks_with_XiDir_swap_bad_ones_are_dropped_and_a_later_deal_replaces() {
        var l = Listen(p => { p.XiDir = 1; p.EastCnt = 2; p.SouthCnt = 3; p.WestCnt = 4; p.NorthCnt = 5; });
        var s = Accept(l);
        Assert.Equal(Bytes(new byte[] { 0xbb, 0xcc, 0, 3 }, "TABLE001", END), Sync(s));
        var deal = Deal(Codes(1, 14));
        foreach (var bad in new[] {
            Reply("TABLE001", END),                   // no deal yet
            Reply("OTHER001", deal),                  // another product id
            Reply("TABLE001", Deal(Codes(1, 13))),    // a card short
            Reply("TABLE001", Deal(Codes(1, 15))),    // a card over
            // wrong headers: command, deal, reply
            Bytes(new byte[] { 0xbb, 0xcc, 0, 8 }, "TABLE001", deal),
            Reply("TABLE001", Bytes(new byte[] { 0xaa, 0x13, 0, 0xfe }, Codes(1, 14), new byte[1])),
            Bytes(new byte[] { 0xbb, 0xcd, 0, 7 }, "TABLE001", deal),
        }) {
            Sync(s, bad);
            TestGame.Frames();
            Assert.Equal(4, game.netState.value);
            Assert.Empty(Stored());
        }

        // Wire order East 2, South 3, West 4, North 5; XiDir 1 stores East, North, West, South.
        Sync(s, Reply("TABLE001", deal));                // codes 1..9 are ids 18..26, codes 10..14 ids 9..13
        Assert.Equal(new[] { 18, 19, 9, 10, 11, 12, 13, 23, 24, 25, 26, 20, 21, 22 }, Stored());
        Assert.Equal(6, game.netState.value);
        Sync(s, Reply("TABLE001", Deal(Codes(19, 14)))); // codes 19..27 are ids 0..8, codes 28..32 ids 27..31
        Assert.Equal(new[] { 0, 1, 27, 28, 29, 30, 31, 5, 6, 7, 8, 2, 3, 4 }, Stored());
    }

    [Fact]
    public void No_server_listening_ends_at_5_and_frames_go_on() {
        Start(FreePort());
        TestGame.Frames(3);
        Assert.Equal(new[] { 2, 3, 5 }, Seen());
    }

    [Fact]
    public void The_server_closing_the_connection_sets_1_then_tears_down_to_0() {
        Accept(Listen()).Close();
        // Before the first get-card request (1 s), whose failed send would end a 0-byte read loop too.
        Assert.True(Until(() => game.netState.value == 0, 700));
        Assert.Equal(new[] { 2, 3, 4, 1, 0 }, Seen());
    }

    [Fact]
    public void Quit_sets_1_and_tears_down_to_0_7_goes_to_4_without_a_socket_9_tears_down_to_10() {
        var l = Listen();
        var s = Accept(l);
        Host.Quit(); // the start's quit sets 1 and runs the systems once
        EndsAt(0, s);

        game.ReplaceNetState(7);
        TestGame.Frames();
        Assert.Equal(4, game.netState.value);
        Assert.False(l.Pending());

        game.ReplaceNetState(2);
        TestGame.Frames();
        s = Accept(l);
        game.ReplaceNetState(9);
        TestGame.Frames();
        EndsAt(10, s);
    }

    // Table.exe started against port. It reads Resources/ beside it: a copy whose Param.txt names the
    // port, without Table.exe.config, so an exception on a worker thread ends it.
    Process Table(int port) {
        string bin = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'), dir = Path.GetTempPath() + "NetTests" + port;
        foreach (var f in Directory.GetFiles(bin + "/Resources", "*", SearchOption.AllDirectories).Concat(new[] { bin + "/Table.exe" })) {
            Directory.CreateDirectory(Path.GetDirectoryName(dir + f.Substring(bin.Length)));
            File.Copy(f, dir + f.Substring(bin.Length));
        }
        cleanup.Add(() => Directory.Delete(dir, true));
        File.WriteAllText(dir + "/Resources/Param.txt", File.ReadAllText(bin + "/Resources/Param.txt").Replace("ServerPort=8113", "ServerPort=" + port));
        var p = TestGame.Run(dir + "/Table.exe", "");
        cleanup.Add(() => { if (!p.HasExited) p.Kill(); });
        return p;
    }

    [Fact]
    public void Quitting_the_program_tears_the_connection_down_and_the_process_exits() {
        var srv = new Server(this, "--no-deal");
        var p = Table(srv.port);
        Assert.True(Until(() => srv.Log.Contains("registered, id TABLE001")), srv.Log);
        p.StandardInput.Close();
        Assert.True(p.WaitForExit(10000));
        string output = p.StandardOutput.ReadToEnd();
        Assert.Equal(0, p.ExitCode);
        Assert.Contains("连接成功!", output); // the connection is logged
        Assert.True(Until(() => srv.Log.Contains("disconnected")), srv.Log);
    }

    [Fact]
    public void A_get_card_request_on_a_reset_connection_does_not_end_the_program() {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        cleanup.Add(l.Stop);
        var p = Table(((IPEndPoint)l.LocalEndpoint).Port);
        var s = Accept(l);
        s.LingerState = new LingerOption(true, 0);
        s.Close(); // no input, so no frame tears down before the first request (1 s)
        Assert.False(p.WaitForExit(2000));
        p.StandardInput.Close();
        Assert.True(p.WaitForExit(10000));
        Assert.Equal(0, p.ExitCode);
    }
}
