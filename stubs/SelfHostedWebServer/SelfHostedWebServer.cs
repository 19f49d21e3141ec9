// Stand-in for the web-server plug-in that the service loads from its SHWS folder (the real plug-in is
// a separate product and is not part of this repository). It answers every request with a short page.
using System;
using System.Net;
using System.Text;
using LoginManagerWebServiceContracts;

namespace SelfHostedWebServer {
    public class SerwerWWW : MarshalByRefObject, ISelfHostedWebServer {
        private HttpListener listener;

        public string Start(Uri uri) {
            try {
                listener = new HttpListener();
                string prefiks = uri.ToString();
                listener.Prefixes.Add(prefiks.EndsWith("/") ? prefiks : prefiks + "/");
                listener.Start();
                listener.BeginGetContext(Obsluz, listener);
                return "";
            }
            catch(Exception ex) {
                listener = null;
                return ex.Message;
            }
        }

        private void Obsluz(IAsyncResult wynik) {
            HttpListener l = (HttpListener)wynik.AsyncState;
            HttpListenerContext kontekst;
            try {
                kontekst = l.EndGetContext(wynik);
                l.BeginGetContext(Obsluz, l);
            }
            catch(Exception) {
                return;
            }
            byte[] tresc = Encoding.UTF8.GetBytes("<html><body>SelfHostedWebServer</body></html>");
            kontekst.Response.ContentType = "text/html; charset=utf-8";
            kontekst.Response.ContentLength64 = tresc.Length;
            kontekst.Response.OutputStream.Write(tresc, 0, tresc.Length);
            kontekst.Response.Close();
        }

        public bool Stop() {
            if(listener != null) {
                listener.Close();
                listener = null;
            }
            return true;
        }

        public override object InitializeLifetimeService() {
            return null;
        }
    }
}
