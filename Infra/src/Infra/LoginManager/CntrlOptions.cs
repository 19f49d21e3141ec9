/*
 * Opens an options dialog and reads or writes groups of program settings through one database
 * handle held by each instance. Instances come only from DajSlownik, since the constructor is
 * private. Each options type (copies, schedule, updates, cloud backup) loads and saves itself
 * through its own static methods, and this class just passes them the stored handle. The SHWS
 * enable flag, IP and port are kept as text values under one option group and read back with fixed
 * defaults.
 */
namespace Infra.LoginManager
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;
    using Infra.Bazy;
    using ZensaRex.Options;

    public class CntrlOptions
    {
        /// <summary>
        /// Handle passed to every read and write below; it is set once by the constructor and is
        /// public, so callers can replace it.
        /// </summary>
        public Infra.Bazy.DostepBd baza;

        /// <summary>
        /// Key names under which the SHWS values are stored; _SHWSGrupa names the group that holds
        /// the other three keys.
        /// </summary>
        public static readonly string _SHWSPort = "SHWSPORT";
        public static readonly string _SHWSIP = "SHWSIP";
        public static readonly string _SHWSWlaczone = "SHWSENABLE";
        public static readonly string _SHWSGrupa = "SHWSGROUP";

        private CntrlOptions(Infra.Bazy.DostepBd baza)
        {
            this.baza = baza;
        }

        public static CntrlOptions DajSlownik(Infra.Bazy.DostepBd baza)
        {
            return new CntrlOptions(baza);
        }

        /// <summary>
        /// Shows the options form modally over wywolujaca and returns true only when it closes with
        /// DialogResult.OK; the using block disposes the form after either result.
        /// </summary>
        public bool PokazSlownik(bool czyLicencjaNaKopieZHarmonogramu, bool czyLicencjaNaCloudBackup, bool czyLicencjaNaWebServices, string idLicencji, CloudBackupInformacjeOLicencji infoCBK, Form wywolujaca)
        {
            using (FrmOptions FormularzOpcji = new FrmOptions(this))
            {
                FormularzOpcji.CzyLicencjaNaKopieZHarmonogramu = czyLicencjaNaKopieZHarmonogramu;
                FormularzOpcji.CzyLicencjaNaCloudBackup = czyLicencjaNaCloudBackup;
                FormularzOpcji.CzyLicencjaNaWebServices = czyLicencjaNaWebServices;
                FormularzOpcji.IdLicencji = idLicencji;
                // When infoCBK is null, each limit becomes 0, the extra folder flag false and the
                // tariff description null, so the form still opens without cloud backup licence
                // data.
                FormularzOpcji.CloudBackupMaxLiczbaKopiiZwyklych = infoCBK?.MaxLiczbaKopiiZwyklych ?? 0;
                FormularzOpcji.CloudBackupMaxLiczbaKopiiSpecjalnych = infoCBK?.MaxLiczbaKopiiSpecjalnych ?? 0;
                FormularzOpcji.CloudBackupCzyMoznaDodatkowyFolder = infoCBK?.CzyDodatkowyFolder ?? false;
                FormularzOpcji.CloudBackupMaxRozmiarKopiiGB = infoCBK?.MaxRozmiarKopiiGB ?? 0;
                FormularzOpcji.CloudBackupOpisTaryfy = infoCBK?.NazwaTaryfy;
                return FormularzOpcji.ShowDialog(wywolujaca) == DialogResult.OK;
            }
        }

        /// <summary>
        /// These getters and the Zapisz methods below delegate to static methods on each options
        /// type, so a read after a write on the same handle sees the saved values.
        /// </summary>
        public Infra.LoginManager.OpcjeKopii DajOpcjeKopii()
        {
            return Infra.LoginManager.OpcjeKopii.OdczytajOpcjeZBazy(this.baza);
        }

        public Infra.LoginManager.OpcjeHarmonogramu DajOpcjeHarmonogramu()
        {
            return Infra.LoginManager.OpcjeHarmonogramu.OdczytajOpcjeZBazy(this.baza);
        }

        public Infra.LoginManager.OpcjeAktualizacji DajOpcjeAktualizacji()
        {
            return Infra.LoginManager.OpcjeAktualizacji.OdczytajOpcjeZBazy(this.baza);
        }

        public Infra.LoginManager.OpcjeCloudBackup DajOpcjeCloudBackup()
        {
            return Infra.LoginManager.OpcjeCloudBackup.OdczytajOpcjeZBazy(this.baza);
        }

        public void ZapiszOpcjeKopii(Infra.LoginManager.OpcjeKopii opcje)
        {
            Infra.LoginManager.OpcjeKopii.ZapiszOpcjeDoBazy(opcje, this.baza);
        }

        public void ZapiszOpcjeHarmonogramu(Infra.LoginManager.OpcjeHarmonogramu opcje)
        {
            Infra.LoginManager.OpcjeHarmonogramu.ZapiszOpcjeDoBazy(opcje, this.baza);
        }

        public void ZapiszOpcjeAktualizacji(Infra.LoginManager.OpcjeAktualizacji opcje)
        {
            Infra.LoginManager.OpcjeAktualizacji.ZapiszOpcjeDoBazy(opcje, this.baza);
        }

        public void ZapiszOpcjeCloudBackup(Infra.LoginManager.OpcjeCloudBackup opcje)
        {
            Infra.LoginManager.OpcjeCloudBackup.ZapiszOpcjeDoBazy(opcje, this.baza);
        }

        public void ZapiszCzySHWSWlaczone(bool CzyWlaczone)
        {
            // Invariant culture stores the flag as "True" or "False", the exact text that
            // Convert.ToBoolean in CzySHWSWlaczone parses back.
            string wartosc = Convert.ToString(CzyWlaczone, CultureInfo.InvariantCulture);
            Infra.LoginManager.Options.ZapiszWartoscOpcji(_SHWSGrupa, _SHWSWlaczone, wartosc, this.baza);
        }

        /// <summary>
        /// The port is stored as given, with no check that it is numeric; the IP in ZapiszSHWSIP is
        /// handled the same way.
        /// </summary>
        public void ZapiszSHWSPort(string port)
        {
            string wartosc = port;
            Infra.LoginManager.Options.ZapiszWartoscOpcji(_SHWSGrupa, _SHWSPort, wartosc, this.baza);
        }

        public void ZapiszSHWSIP(string ip)
        {
            string wartosc = ip;
            Infra.LoginManager.Options.ZapiszWartoscOpcji(_SHWSGrupa, _SHWSIP, wartosc, this.baza);
        }

        /// <summary>
        /// Each SHWS getter reloads the whole group from the database on every call, so values are
        /// not cached between calls.
        /// </summary>
        public bool CzySHWSWlaczone()
        {
            Dictionary<string, string> opcje = Infra.LoginManager.Options.DajOpcjeZGrupy(_SHWSGrupa, this.baza);
            // A missing key or a null value counts as disabled, for example before the flag has
            // ever been saved.
            if (!opcje.ContainsKey(_SHWSWlaczone) || opcje[_SHWSWlaczone] == null)
            {
                return false;
            }
            // Stored text other than a true/false word, such as "1", makes Convert.ToBoolean throw
            // FormatException.
            return Convert.ToBoolean(opcje[_SHWSWlaczone], CultureInfo.InvariantCulture);
        }

        public string DajSHWSIP()
        {
            Dictionary<string, string> opcje = Infra.LoginManager.Options.DajOpcjeZGrupy(_SHWSGrupa, this.baza);
            // A missing or null IP gives an empty string rather than null; DajSHWSPort follows the
            // same rule.
            if (!opcje.ContainsKey(_SHWSIP) || opcje[_SHWSIP] == null)
            {
                return "";
            }
            return opcje[_SHWSIP];
        }

        public string DajSHWSPort()
        {
            Dictionary<string, string> opcje = Infra.LoginManager.Options.DajOpcjeZGrupy(_SHWSGrupa, this.baza);
            if (!opcje.ContainsKey(_SHWSPort) || opcje[_SHWSPort] == null)
            {
                return "";
            }
            return opcje[_SHWSPort];
        }
    }
}
