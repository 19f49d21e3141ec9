// Stand-in for Microsoft SQL Server: the TDS side. Accepts connections on 127.0.0.1, answers PRELOGIN without
// encryption, LOGIN7 with any user and password, SQL batches, sp_executesql RPCs and transaction-manager
// requests, and returns result sets, row counts and errors as TDS tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn {
    public class SerwerTds {
        private const int RozmiarPakietu = 4096;
        private readonly TcpListener nasluch;
        private readonly string katalogDanych;

        public SerwerTds(int port, string katalogDanych) {
            this.katalogDanych = Path.GetFullPath(katalogDanych);
            Directory.CreateDirectory(this.katalogDanych);
            nasluch = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)nasluch.LocalEndpoint).Port; } }

        public void UtworzBazeJesliBrak(string nazwa) {
            WykonawcaSql.UtworzPlikBazy(katalogDanych, nazwa, false);
        }

        public void Uruchom() {
            nasluch.Start();
            Thread watek = new Thread(() => {
                while(true) {
                    TcpClient klient;
                    try {
                        klient = nasluch.AcceptTcpClient();
                    }
                    catch(Exception) {
                        return;
                    }
                    Thread obsluga = new Thread(() => ObsluzPolaczenie(klient));
                    obsluga.IsBackground = true;
                    obsluga.Start();
                }
            });
            watek.IsBackground = true;
            watek.Start();
        }

        public void Zatrzymaj() {
            nasluch.Stop();
        }

        private void ObsluzPolaczenie(TcpClient klient) {
            using(klient)
            using(NetworkStream strumien = klient.GetStream())
            using(WykonawcaSql wykonawca = new WykonawcaSql(katalogDanych)) {
                try {
                    byte typ, status;
                    byte[] dane;
                    while((dane = CzytajWiadomosc(strumien, out typ, out status)) != null) {
                        if((status & 0x08) != 0) {
                            wykonawca.Resetuj();
                        }
                        Tokeny odpowiedz = new Tokeny();
                        switch(typ) {
                            case 0x12: Prelogin(odpowiedz); break;
                            case 0x10: Login(dane, wykonawca, odpowiedz); break;
                            case 0x01: Wsad(dane, wykonawca, odpowiedz); break;
                            case 0x03: Rpc(dane, wykonawca, odpowiedz); break;
                            case 0x0E: Transakcja(dane, wykonawca, odpowiedz); break;
                            case 0x06: odpowiedz.Done(0xFD, 0x20, 0, 0); break;
                            // Any other message type, bulk load included, is logged and the
                            // connection dropped, where SQL Server would handle it.
                            default: throw new InvalidDataException("Nieobsługiwany typ pakietu TDS " + typ);
                        }
                        Wyslij(strumien, odpowiedz.ToArray());
                    }
                }
                catch(IOException) {
                }
                catch(Exception ex) {
                    Console.Error.WriteLine("SqlServerStandIn: " + ex);
                }
            }
        }

        private static byte[] CzytajWiadomosc(Stream strumien, out byte typ, out byte status) {
            MemoryStream wiadomosc = new MemoryStream();
            byte[] naglowek = new byte[8];
            typ = 0;
            status = 0;
            do {
                if(!CzytajDokladnie(strumien, naglowek, 8)) {
                    return null;
                }
                typ = naglowek[0];
                status |= naglowek[1];
                int dlugosc = (naglowek[2] << 8) | naglowek[3];
                byte[] tresc = new byte[dlugosc - 8];
                if(!CzytajDokladnie(strumien, tresc, tresc.Length)) {
                    return null;
                }
                wiadomosc.Write(tresc, 0, tresc.Length);
            } while((naglowek[1] & 0x01) == 0);
            return wiadomosc.ToArray();
        }

        private static bool CzytajDokladnie(Stream strumien, byte[] bufor, int ile) {
            int przeczytano = 0;
            while(przeczytano < ile) {
                int n = strumien.Read(bufor, przeczytano, ile - przeczytano);
                if(n <= 0) {
                    return false;
                }
                przeczytano += n;
            }
            return true;
        }

        private static void Wyslij(Stream strumien, byte[] dane) {
            int pozycja = 0;
            byte numer = 1;
            do {
                int ile = Math.Min(RozmiarPakietu - 8, dane.Length - pozycja);
                bool ostatni = pozycja + ile >= dane.Length;
                byte[] pakiet = new byte[ile + 8];
                pakiet[0] = 0x04;
                pakiet[1] = (byte)(ostatni ? 0x01 : 0x00);
                pakiet[2] = (byte)(pakiet.Length >> 8);
                pakiet[3] = (byte)pakiet.Length;
                pakiet[6] = numer++;
                Buffer.BlockCopy(dane, pozycja, pakiet, 8, ile);
                strumien.Write(pakiet, 0, pakiet.Length);
                pozycja += ile;
            } while(pozycja < dane.Length);
            strumien.Flush();
        }

        private static void Prelogin(Tokeny odp) {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS (off)
            byte[][] opcje = {
                new byte[] { 11, 0, 0x0C, 0x38, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[4], new byte[] { 0 }
            };
            int przesuniecie = opcje.Length * 5 + 1;
            for(int i = 0; i < opcje.Length; i++) {
                odp.Bajt((byte)i);
                odp.Bajt((byte)(przesuniecie >> 8)); odp.Bajt((byte)przesuniecie);
                odp.Bajt((byte)(opcje[i].Length >> 8)); odp.Bajt((byte)opcje[i].Length);
                przesuniecie += opcje[i].Length;
            }
            odp.Bajt(0xFF);
            foreach(byte[] o in opcje) {
                odp.Bajty(o);
            }
        }

        private static string Unicode(byte[] dane, int przesuniecie, int znakow) {
            return Encoding.Unicode.GetString(dane, przesuniecie, znakow * 2);
        }

        private static void Login(byte[] dane, WykonawcaSql wykonawca, Tokeny odp) {
            int ibBaza = BitConverter.ToUInt16(dane, 68);
            int cchBaza = BitConverter.ToUInt16(dane, 70);
            // With no database named in LOGIN7 the session opens master, whereas SQL Server opens
            // the login's default database.
            string baza = cchBaza > 0 ? Unicode(dane, ibBaza, cchBaza) : "master";
            try {
                wykonawca.UzyjBazy(baza);
            }
            catch(Exception ex) {
                odp.Blad(4060, ex.Message);
                odp.Done(0xFD, 0x02, 0, 0);
                return;
            }
            odp.ZmianaSrodowiska(1, baza, "master");
            odp.ZmianaKolacji();
            // The packet size is always reported as 4096, whatever the client asked for in LOGIN7,
            // while SQL Server agrees on the requested size.
            odp.ZmianaSrodowiska(4, RozmiarPakietu.ToString(), RozmiarPakietu.ToString());
            Tokeny ack = new Tokeny();
            ack.Bajt(1);
            ack.Bajty(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            ack.BVarchar("Microsoft SQL Server");
            ack.Bajty(new byte[] { 11, 0, 0x0C, 0x38 });
            odp.Bajt(0xAD);
            odp.Token(ack);
            odp.Done(0xFD, 0, 0, 0);
        }

        private static int PominNaglowki(byte[] dane) {
            return (int)BitConverter.ToUInt32(dane, 0);
        }

        private static void Wsad(byte[] dane, WykonawcaSql wykonawca, Tokeny odp) {
            int start = PominNaglowki(dane);
            string sql = Encoding.Unicode.GetString(dane, start, dane.Length - start);
            Wykonaj(sql, new Dictionary<string, object>(), wykonawca, odp, false);
        }

        private static void Rpc(byte[] dane, WykonawcaSql wykonawca, Tokeny odp) {
            Czytnik c = new Czytnik(dane, PominNaglowki(dane));
            int dlugoscNazwy = c.UInt16();
            string procedura = dlugoscNazwy == 0xFFFF ? (c.UInt16() == 10 ? "sp_executesql" : "?") : c.Unicode(dlugoscNazwy);
            c.UInt16();
            List<KeyValuePair<string, object>> parametry = new List<KeyValuePair<string, object>>();
            while(!c.Koniec) {
                string nazwa = c.Unicode(c.Bajt());
                // The parameter status byte is skipped, so output parameters are never sent back,
                // unlike SQL Server, which returns them in RETURNVALUE tokens.
                c.Bajt();
                parametry.Add(new KeyValuePair<string, object>(nazwa, c.Wartosc()));
            }
            // Only sp_executesql runs; any named stored procedure or other system procedure gets
            // error 2812 here even where SQL Server would have it.
            if(!string.Equals(procedura, "sp_executesql", StringComparison.OrdinalIgnoreCase) || parametry.Count == 0) {
                odp.Blad(2812, "Could not find stored procedure '" + procedura + "'.");
                odp.Done(0xFE, 0x02, 0, 0);
                return;
            }
            Dictionary<string, object> wartosci = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for(int i = 2; i < parametry.Count; i++) {
                wartosci[parametry[i].Key] = parametry[i].Value;
            }
            Wykonaj((string)parametry[0].Value, wartosci, wykonawca, odp, true);
        }

        private static void Wykonaj(string sql, Dictionary<string, object> parametry, WykonawcaSql wykonawca, Tokeny odp, bool wRpc) {
            byte done = wRpc ? (byte)0xFF : (byte)0xFD;
            try {
                Wynik wynik = wykonawca.Wykonaj(sql, parametry);
                if(wynik.Kolumny != null) {
                    odp.WynikZapytania(wynik);
                    odp.Done(done, (byte)(0x10 | (wRpc ? 0x01 : 0)), 0xC1, wynik.Wiersze.Count);
                }
                else {
                    odp.Done(done, (byte)((wynik.Wierszy >= 0 ? 0x10 : 0) | (wRpc ? 0x01 : 0)), 0xC3, Math.Max(wynik.Wierszy, 0));
                }
                if(wRpc) {
                    odp.Bajt(0x79);
                    odp.Int32(0);
                    odp.Done(0xFE, 0, 0xE0, 0);
                }
            }
            catch(Exception ex) {
                // Exceptions other than BladSql are all reported as error 50000 with the exception
                // text, so a client sees SQL Server error numbers only where a BladSql carries
                // them.
                odp.Blad(ex is BladSql ? ((BladSql)ex).Numer : 50000, ex.Message);
                odp.Done(wRpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
            }
        }

        private static void Transakcja(byte[] dane, WykonawcaSql wykonawca, Tokeny odp) {
            Czytnik c = new Czytnik(dane, PominNaglowki(dane));
            // Only the request type is read; the isolation level that SqlClient sends with a begin
            // request is ignored, unlike SQL Server, which applies it.
            int zadanie = c.UInt16();
            try {
                switch(zadanie) {
                    case 5:
                        long id = wykonawca.Rozpocznij();
                        odp.ZmianaTransakcji(8, id, true);
                        break;
                    case 7:
                        odp.ZmianaTransakcji(9, wykonawca.Zatwierdz(), false);
                        break;
                    case 8:
                        odp.ZmianaTransakcji(10, wykonawca.Wycofaj(), false);
                        break;
                    // Save points and distributed-transaction requests end here as error 50000,
                    // where SQL Server supports them.
                    default:
                        throw new BladSql(50000, "Nieobsługiwane żądanie transakcji " + zadanie);
                }
                odp.Done(0xFD, 0, 0, 0);
            }
            catch(Exception ex) {
                odp.Blad(ex is BladSql ? ((BladSql)ex).Numer : 50000, ex.Message);
                odp.Done(0xFD, 0x02, 0, 0);
            }
        }
    }

    /// <summary>Reads the values of an RPC request.</summary>
    internal class Czytnik {
        private readonly byte[] d;
        private int p;

        public Czytnik(byte[] dane, int pozycja) { d = dane; p = pozycja; }

        public bool Koniec { get { return p >= d.Length; } }
        public byte Bajt() { return d[p++]; }
        public int UInt16() { int w = BitConverter.ToUInt16(d, p); p += 2; return w; }
        public uint UInt32() { uint w = BitConverter.ToUInt32(d, p); p += 4; return w; }
        public byte[] Bajty(int ile) { byte[] w = new byte[ile]; Buffer.BlockCopy(d, p, w, 0, ile); p += ile; return w; }
        public string Unicode(int znakow) { string s = Encoding.Unicode.GetString(d, p, znakow * 2); p += znakow * 2; return s; }

        private byte[] Plp() {
            ulong dlugosc = BitConverter.ToUInt64(d, p);
            p += 8;
            if(dlugosc == ulong.MaxValue) {
                return null;
            }
            MemoryStream m = new MemoryStream();
            for(uint kawalek = UInt32(); kawalek > 0; kawalek = UInt32()) {
                m.Write(d, p, (int)kawalek);
                p += (int)kawalek;
            }
            return m.ToArray();
        }

        private byte[] ZmiennejDlugosci(int maks) {
            if(maks == 0xFFFF) {
                return Plp();
            }
            int dlugosc = UInt16();
            return dlugosc == 0xFFFF ? null : Bajty(dlugosc);
        }

        public object Wartosc() {
            byte typ = Bajt();
            switch(typ) {
                case 0x26: {
                    Bajt();
                    int dl = Bajt();
                    if(dl == 0) return DBNull.Value;
                    byte[] b = Bajty(dl);
                    switch(dl) {
                        case 1: return (long)b[0];
                        case 2: return (long)BitConverter.ToInt16(b, 0);
                        case 4: return (long)BitConverter.ToInt32(b, 0);
                        default: return BitConverter.ToInt64(b, 0);
                    }
                }
                case 0x68: {
                    Bajt();
                    int dl = Bajt();
                    return dl == 0 ? (object)DBNull.Value : (long)Bajt();
                }
                case 0x6D: {
                    Bajt();
                    int dl = Bajt();
                    if(dl == 0) return DBNull.Value;
                    byte[] b = Bajty(dl);
                    return dl == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                }
                case 0x6F: {
                    Bajt();
                    int dl = Bajt();
                    if(dl == 0) return DBNull.Value;
                    byte[] b = Bajty(dl);
                    if(dl == 4) {
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    }
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0))
                        .AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
                }
                case 0xE7:
                case 0xEF: {
                    int maks = UInt16();
                    Bajty(5);
                    byte[] b = ZmiennejDlugosci(maks);
                    return b == null ? (object)DBNull.Value : Encoding.Unicode.GetString(b);
                }
                case 0xA7:
                case 0xAF: {
                    int maks = UInt16();
                    // The five collation bytes are skipped and single-byte text is always decoded
                    // as code page 1252, whereas SQL Server uses the collation sent.
                    Bajty(5);
                    byte[] b = ZmiennejDlugosci(maks);
                    return b == null ? (object)DBNull.Value : Encoding.GetEncoding(1252).GetString(b);
                }
                case 0xA5:
                case 0xAD: {
                    byte[] b = ZmiennejDlugosci(UInt16());
                    return b == null ? (object)DBNull.Value : b;
                }
                // Parameters of other types, such as decimal, money, uniqueidentifier, date, time
                // and datetime2, end here as an error, though SQL Server accepts them.
                default:
                    throw new BladSql(50000, "Nieobsługiwany typ parametru TDS 0x" + typ.ToString("X2"));
            }
        }
    }

    /// <summary>Builds the token stream of one response.</summary>
    internal class Tokeny {
        private readonly MemoryStream m = new MemoryStream();

        public void Bajt(byte b) { m.WriteByte(b); }
        public void Bajty(byte[] b) { m.Write(b, 0, b.Length); }
        public void UInt16(int w) { Bajty(BitConverter.GetBytes((ushort)w)); }
        public void Int32(int w) { Bajty(BitConverter.GetBytes(w)); }
        public void Int64(long w) { Bajty(BitConverter.GetBytes(w)); }
        public void BVarchar(string s) { Bajt((byte)s.Length); Bajty(Encoding.Unicode.GetBytes(s)); }
        public void UsVarchar(string s) { UInt16(s.Length); Bajty(Encoding.Unicode.GetBytes(s)); }
        public byte[] ToArray() { return m.ToArray(); }

        /// <summary>Writes a token whose body is preceded by its USHORT length.</summary>
        public void Token(Tokeny tresc) {
            byte[] b = tresc.ToArray();
            UInt16(b.Length);
            Bajty(b);
        }

        public void Done(byte token, byte status, int polecenie, long wierszy) {
            Bajt(token);
            UInt16(status);
            UInt16(polecenie);
            Int64(wierszy);
        }

        public void Blad(int numer, string tresc) {
            Tokeny t = new Tokeny();
            t.Int32(numer);
            // Every error goes out with state 1 and class 16, whatever the failure, while SQL
            // Server sends each error's own state and severity.
            t.Bajt(1);
            t.Bajt(16);
            t.UsVarchar(tresc);
            t.BVarchar("SqlServerStandIn");
            t.BVarchar("");
            t.Int32(1);
            Bajt(0xAA);
            Token(t);
        }

        public void ZmianaSrodowiska(byte typ, string nowa, string stara) {
            Tokeny t = new Tokeny();
            t.Bajt(typ);
            t.BVarchar(nowa);
            t.BVarchar(stara);
            Bajt(0xE3);
            Token(t);
        }

        public static readonly byte[] Kolacja = { 0x09, 0x04, 0xD0, 0x00, 0x00 };

        public void ZmianaKolacji() {
            Tokeny t = new Tokeny();
            t.Bajt(7);
            t.Bajt(5);
            t.Bajty(Kolacja);
            t.Bajt(0);
            Bajt(0xE3);
            Token(t);
        }

        public void ZmianaTransakcji(byte typ, long id, bool nowa) {
            Tokeny t = new Tokeny();
            t.Bajt(typ);
            if(nowa) {
                t.Bajt(8); t.Int64(id); t.Bajt(0);
            }
            else {
                t.Bajt(0); t.Bajt(8); t.Int64(id);
            }
            Bajt(0xE3);
            Token(t);
        }

        public void WynikZapytania(Wynik w) {
            Bajt(0x81);
            UInt16(w.Kolumny.Count);
            foreach(Kolumna k in w.Kolumny) {
                Int32(0);
                // Flags 0x0001 mark every column nullable and UserType is always 0, whereas SQL
                // Server reports each column's real nullability.
                UInt16(0x0001);
                switch(k.Typ) {
                    case TypKolumny.Int16: Bajt(0x26); Bajt(2); break;
                    case TypKolumny.Int32: Bajt(0x26); Bajt(4); break;
                    case TypKolumny.Int64: Bajt(0x26); Bajt(8); break;
                    case TypKolumny.Bit: Bajt(0x68); Bajt(1); break;
                    case TypKolumny.Float: Bajt(0x6D); Bajt(8); break;
                    case TypKolumny.DataCzas: Bajt(0x6F); Bajt(8); break;
                    case TypKolumny.Binarny: Bajt(0xA5); UInt16(0xFFFF); break;
                    // Text of any kind goes out as nvarchar(max) and binary as varbinary(max), so
                    // SqlClient sees no declared lengths, unlike columns SQL Server describes with
                    // their defined size.
                    default: Bajt(0xE7); UInt16(0xFFFF); Bajty(Kolacja); break;
                }
                BVarchar(k.Nazwa);
            }
            foreach(object[] wiersz in w.Wiersze) {
                Bajt(0xD1);
                for(int i = 0; i < wiersz.Length; i++) {
                    Wartosc(w.Kolumny[i].Typ, wiersz[i]);
                }
            }
        }

        private void Wartosc(TypKolumny typ, object v) {
            bool pusta = v == null || v is DBNull;
            switch(typ) {
                case TypKolumny.Int16:
                case TypKolumny.Int32:
                case TypKolumny.Int64:
                case TypKolumny.Bit:
                case TypKolumny.Float:
                case TypKolumny.DataCzas:
                    if(pusta) {
                        Bajt(0);
                        return;
                    }
                    break;
                default:
                    if(pusta) {
                        Int64(-1);
                        return;
                    }
                    byte[] b = typ == TypKolumny.Binarny ? (byte[])v : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                    Int64(b.Length);
                    if(b.Length > 0) {
                        Int32(b.Length);
                        Bajty(b);
                    }
                    Int32(0);
                    return;
            }
            switch(typ) {
                case TypKolumny.Int16: Bajt(2); UInt16((ushort)Convert.ToInt16(v)); break;
                case TypKolumny.Int32: Bajt(4); Int32(Convert.ToInt32(v)); break;
                case TypKolumny.Int64: Bajt(8); Int64(Convert.ToInt64(v)); break;
                case TypKolumny.Bit: Bajt(1); Bajt((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
                case TypKolumny.Float: Bajt(8); Bajty(BitConverter.GetBytes(Convert.ToDouble(v))); break;
                case TypKolumny.DataCzas:
                    DateTime dt = v is DateTime ? (DateTime)v : DateTime.Parse(Convert.ToString(v), System.Globalization.CultureInfo.InvariantCulture);
                    Bajt(8);
                    Int32((dt.Date - new DateTime(1900, 1, 1)).Days);
                    Int32((int)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
            }
        }
    }
}
