using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Security.Tests {
    /// <summary>Drives the library's forms as a user would: steps run from Application.Idle while a modal loop waits.</summary>
    public static class Okna {
        /// <summary>Each step runs on idle until it returns true; then the next one. Message boxes that appear are closed and their texts kept.</summary>
        public static List<string> PoKolei(params Func<bool>[] kroki) {
            List<string> komunikaty = new List<string>();
            int i = 0;
            bool wKroku = false;
            EventHandler obsluga = null;
            obsluga = (s, e) => {
                Form komunikat = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if(komunikat != null) {
                    komunikaty.Add(Pole<string>(komunikat, "msgbox_text"));
                    komunikat.Close();
                }
                else if(!wKroku && i < kroki.Length) {
                    // A step that opens a modal window runs the idle handler again inside; that run only closes message boxes.
                    wKroku = true;
                    try {
                        if(kroki[i]()) i++;
                    }
                    finally {
                        wKroku = false;
                    }
                }
                if(i == kroki.Length && komunikat == null) {
                    Application.Idle -= obsluga;
                }
            };
            Application.Idle += obsluga;
            return komunikaty;
        }

        public static Form Otwarte(string typ) {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typ && f.Visible);
        }

        /// <summary>
        /// Disposes every form of the library's dictionaries (held by their singleton controllers) and
        /// every open form, owned ones first. Left to the finalizer at domain unload, a form would
        /// detach from its owner after the display is gone.
        /// </summary>
        public static void ZamknijWszystkie() {
            const BindingFlags wszystkie = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
            List<Form> formy = Application.OpenForms.Cast<Form>().ToList();
            foreach(Type typ in typeof(Infra.LoginManager.CryptoInit).Assembly.GetTypes()) {
                foreach(FieldInfo pole in typ.GetFields(wszystkie).Where(p => p.IsStatic && p.FieldType == typ)) {
                    object kontroler = pole.GetValue(null);
                    if(kontroler != null) {
                        formy.AddRange(typ.GetFields(wszystkie).Where(p => !p.IsStatic && typeof(Form).IsAssignableFrom(p.FieldType)).Select(p => (Form)p.GetValue(kontroler)).Where(f => f != null));
                    }
                }
            }
            foreach(Form forma in formy.Distinct().OrderBy(f => f.Owner == null).ToList()) {
                forma.Dispose();
            }
        }

        public static T Pole<T>(object obiekt, string nazwa) {
            return (T)obiekt.GetType().GetField(nazwa, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(obiekt);
        }

        public static void Kliknij(object forma, string przycisk) {
            Pole<Button>(forma, przycisk).PerformClick();
        }

        /// <summary>The rows a grid shows, each as its values joined by "|".</summary>
        public static List<string> Wiersze(Control siatka) {
            DataGrid g = siatka as DataGrid;
            object zrodlo = g != null ? g.DataSource : ((DataGridView)siatka).DataSource;
            string czlon = g != null ? g.DataMember : ((DataGridView)siatka).DataMember;
            CurrencyManager cm = (CurrencyManager)siatka.BindingContext[zrodlo, czlon];
            return cm.List.Cast<DataRowView>().Select(r => string.Join("|", r.Row.ItemArray)).ToList();
        }

        /// <summary>Pumps messages until the condition holds (or 10 s pass).</summary>
        public static bool Czekaj(Func<bool> warunek) {
            DateTime koniec = DateTime.Now.AddSeconds(10);
            while(!warunek() && DateTime.Now < koniec) {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return warunek();
        }
    }
}
