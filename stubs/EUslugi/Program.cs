// Stand-in for the update-information web service (EUslugiLog): a SOAP 1.1 responder on 127.0.0.1 that
// answers DajNajnowszaWersjeZData and DajNajnowszaWersjeDoDaty from a data file of versions, one per line:
// program;version;date (yyyy-MM-dd);package address.
// Usage: EUslugi.exe <port> <data file>
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace EUslugi
{
    public static class Program
    {
        private const string Ns = "http://ws.infra.pl/";

        private class Wersja
        {
            public string ProgramId;
            public Version Numer;
            public DateTime Data;
            public string Adres;
        }

        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("EUslugi.exe <port> <data file>");
                Environment.Exit(2);
            }
            Wersja[] wersje = File.ReadAllLines(args[1])
                .Where(l => l.Trim().Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split(';'))
                .Select(p => new Wersja { ProgramId = p[0], Numer = Version.Parse(p[1]), Data = DateTime.ParseExact(p[2], "yyyy-MM-dd", CultureInfo.InvariantCulture), Adres = p[3] })
                .ToArray();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("EUslugi stand-in on 127.0.0.1:" + args[0] + ", " + wersje.Length + " versions");
            while (true)
            {
                HttpListenerContext kontekst = listener.GetContext();
                try
                {
                    Odpowiedz(kontekst, wersje);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    // A request that cannot be read or answered gets status 500 with an empty
                    // body, not a SOAP Fault element.
                    kontekst.Response.StatusCode = 500;
                    kontekst.Response.Close();
                }
            }
        }

        private static void Odpowiedz(HttpListenerContext kontekst, Wersja[] wersje)
        {
            XmlDocument zadanie = new XmlDocument();
            zadanie.Load(kontekst.Request.InputStream);
            XmlNamespaceManager nsm = new XmlNamespaceManager(zadanie.NameTable);
            nsm.AddNamespace("s", "http://schemas.xmlsoap.org/soap/envelope/");
            nsm.AddNamespace("w", Ns);
            XmlElement operacja = (XmlElement)zadanie.SelectSingleNode("/s:Envelope/s:Body/*", nsm);
            Func<string, string> parametr = n => operacja.SelectSingleNode("w:" + n, nsm)?.InnerText;

            Wersja wynik;
            var programu = wersje.Where(w => w.ProgramId == parametr("pProgram"));
            if (operacja.LocalName == "DajNajnowszaWersjeZData")
            {
                wynik = programu.OrderByDescending(w => w.Numer).FirstOrDefault();
            }
            else if (operacja.LocalName == "DajNajnowszaWersjeDoDaty")
            {
                DateTime maxData = XmlConvert.ToDateTime(parametr("maxData"), XmlDateTimeSerializationMode.Unspecified);
                wynik = programu.Where(w => w.Data <= maxData).OrderByDescending(w => w.Numer).FirstOrDefault();
            }
            else
            {
                kontekst.Response.StatusCode = 500;
                Wyslij(kontekst, "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>Nieobsługiwana operacja " + SecurityElement.Escape(operacja.LocalName) + "</faultstring></soap:Fault>");
                return;
            }
            string tresc = wynik == null ? "" : "<" + operacja.LocalName + "Result><Wersja>" + wynik.Numer + "</Wersja><AdresUrl>" + SecurityElement.Escape(wynik.Adres) +
                "</AdresUrl><DataWersji>" + XmlConvert.ToString(wynik.Data, XmlDateTimeSerializationMode.Unspecified) + "</DataWersji></" + operacja.LocalName + "Result>";
            Wyslij(kontekst, "<" + operacja.LocalName + "Response xmlns=\"" + Ns + "\">" + tresc + "</" + operacja.LocalName + "Response>");
        }

        private static void Wyslij(HttpListenerContext kontekst, string cialo)
        {
            byte[] dane = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + cialo + "</soap:Body></soap:Envelope>");
            kontekst.Response.ContentType = "text/xml; charset=utf-8";
            kontekst.Response.ContentLength64 = dane.Length;
            kontekst.Response.OutputStream.Write(dane, 0, dane.Length);
            kontekst.Response.Close();
        }
    }
}
