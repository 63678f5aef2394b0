// Stand-in for the card machine's server: the protocol NetOpenSystem speaks, on 127.0.0.1.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class CardServer {
    static byte[] own_id;        // --id: answer with this id, not the one asked for
    static volatile byte[] deal; // codes of the current deal, null while there is none
    static int deal_cnt = 0;
    static readonly Random rnd = new Random();

    // Args: [--port N] [--id XXXXXXXX] [--no-deal]. Each line typed on stdin makes a new deal.
    static void Main(string[] args) {
        int port = 8113;
        bool first_deal = true;
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
            else if (args[i] == "--id" && i + 1 < args.Length) own_id = Encoding.ASCII.GetBytes(args[++i]);
            else if (args[i] == "--no-deal") first_deal = false;
            else { Console.WriteLine("usage: CardServer.exe [--port N] [--id XXXXXXXX] [--no-deal]"); return; }
        }
        if (own_id != null && own_id.Length != 8) { Console.WriteLine("--id needs 8 ASCII characters"); return; }
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("card server on 127.0.0.1:" + port + (own_id != null ? ", id " + Encoding.ASCII.GetString(own_id) : ""));
        if (first_deal) New_Deal();
        new Thread(() => { while (true) { Socket s = listener.AcceptSocket(); new Thread(Serve) { IsBackground = true }.Start(s); } }).Start();
        while (Console.In.ReadLine() != null) New_Deal(); // at end of input it keeps serving
    }

    // Card id -> code, the inverse of translate_card_3m (ids 0..41).
    static byte Code(int id) { return (byte)(id < 9 ? id + 19 : id < 18 ? id + 1 : id < 27 ? id - 17 : id + 1); }

    // A fresh shuffle of the 144 cards (4 of ids 0..33, ids 34..41 once): East, South, West, North blocks of 36.
    static void New_Deal() {
        int[] ids = new int[144];
        for (int i = 0; i < 136; i++) ids[i] = i / 4;
        for (int i = 136; i < 144; i++) ids[i] = i - 102;
        for (int i = ids.Length - 1; i > 0; i--) { int j = rnd.Next(i + 1), t = ids[i]; ids[i] = ids[j]; ids[j] = t; }
        byte[] codes = new byte[ids.Length];
        for (int i = 0; i < ids.Length; i++) codes[i] = Code(ids[i]);
        deal = codes;
        Console.WriteLine("deal " + (++deal_cnt) + " (card ids):");
        string[] side = { "E", "S", "W", "N" };
        for (int b = 0; b < 4; b++) Console.WriteLine("  " + side[b] + ": " + string.Join(" ", Array.ConvertAll(ids, x => x.ToString()), b * 36, 36));
    }

    static byte[] Packet(byte h0, byte h1, byte cmd, byte[] id, byte[] body) {
        byte[] p = new byte[12 + body.Length];
        p[0] = h0; p[1] = h1; p[2] = 0; p[3] = cmd;
        Array.Copy(id, 0, p, 4, 8);
        Array.Copy(body, 0, p, 12, body.Length);
        return p;
    }

    static readonly byte[] END = { 0xf5, 0x88, 0x07 };

    // One client: the registration request, then a reply to each 15-byte get-card request; each deal
    // goes to the client once, then "no data" until a new deal is made.
    static void Serve(object o) {
        Socket s = (Socket)o;
        string who = s.RemoteEndPoint.ToString();
        Console.WriteLine(who + " connected");
        try {
            s.Send(Packet(0xaa, 0xdd, 2, own_id ?? Encoding.ASCII.GetBytes("00000000"), END));
            byte[] req = new byte[15], sent = null;
            while (true) {
                for (int n = 0; n < 15; ) { int r = s.Receive(req, n, 15 - n, SocketFlags.None); if (r == 0) throw new SocketException(); n += r; }
                byte[] id = new byte[8];
                Array.Copy(req, 4, id, 0, 8);
                string sid = Encoding.ASCII.GetString(id);
                if (req[0] == 0xbb && req[1] == 0xcc && req[2] == 0 && req[3] == 3) { Console.WriteLine(who + " registered, id " + sid); continue; }
                if (req[0] != 0xbb || req[1] != 0xcc || req[2] != 0 || req[3] != 6) { Console.WriteLine(who + " unknown packet " + BitConverter.ToString(req)); continue; }
                byte[] d = deal, body = END;
                if (d == sent) d = null; else sent = d;
                if (d != null) {
                    body = new byte[4 + d.Length + 1];
                    body[0] = 0xaa; body[1] = 0x13; body[2] = 0; body[3] = 0xff;
                    Array.Copy(d, 0, body, 4, d.Length);
                }
                s.Send(Packet(0xbb, 0xcc, 7, own_id ?? id, body));
                Console.WriteLine(who + " get-card " + sid + ": " + (d != null ? "deal " + deal_cnt : "no deal"));
            }
        } catch (Exception) { }
        Console.WriteLine(who + " disconnected");
        s.Close();
    }
}
