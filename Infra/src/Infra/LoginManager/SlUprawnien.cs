/*
 * Single shared controller for the permission dictionary: it owns the list window and the
 * add/modify dialog, and runs each database change of an Uprawnienie in its own connection and
 * transaction. DajSlownik builds the instance once and afterwards returns it, ignoring the
 * database and menu passed later. The dialog calls back here for its type list and for the add or
 * modify overloads on OK. Each write opens the connection and a transaction, commits with true or
 * rolls back with false, and closes the connection on both paths.
 */
using System;
using System.Windows.Forms;
using Infra.Bezpieczenstwo;
using Infra.Bazy;
using System.Threading;



namespace Infra.LoginManager
{

	public sealed class SlUprawnien
	{
		private FrmSlUprawnien frmMain;
        private FrmSlUprawnienDM frmDM; 
        /// <summary>
        /// Set by the constructor together with istnieje; nothing here clears them.
        /// </summary>
        static private SlUprawnien slUprawnien;
		static private bool istnieje;
		private DostepBd baza;
		private Form wywolujaca;

        private SlUprawnien(DostepBd baza,MainMenu menu)
		{
			// Both forms are built once and reused; the dialog's prepare methods reset it before
			// each showing.
			frmMain = new FrmSlUprawnien(this,menu);
            frmDM = new FrmSlUprawnienDM(this);
			istnieje = true;
			slUprawnien = this;
			this.baza = baza;
		}

		static public SlUprawnien DajSlownik(DostepBd baza,MainMenu menu)
		{
				if(istnieje)
					return slUprawnien;
				return new SlUprawnien(baza,menu);
		}

		public void PokazSlownik(Form wywolujaca)
		{
			// Kept so UkryjSlownik can bring the caller back when the list is hidden.
			this.wywolujaca = wywolujaca;
			frmMain.UstawDane(OdswiezDane());
			frmMain.Show();
		}

		internal System.Data.DataTable OdswiezDane()
		{
			return Uprawnienie.DajUprawnienieWszystkie(baza);
		}

		public bool DodajUprawnienie(Uprawnienie uprawnienie)
		{
	        baza.OtworzPolaczenie();
			baza.OtworzTransakcje();
			try
			{
                uprawnienie.DopiszUprawnienie(baza);
	            baza.ZamknijTransakcje(true);
				baza.ZamknijPolaczenie();
				return true;
			}
			catch(Exception e)
			{
				// Rolled back before closing the connection; the error is reported here and false
				// returned instead of rethrowing.
				baza.ZamknijTransakcje(false);
				baza.ZamknijPolaczenie();
		        MessageBox.Show("Dopisywanie nie powiodło się","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Error);
				Console.WriteLine(e.ToString());
				return false;
			}
		}
        public bool UsunUprawnienie(String permission)
        {
            baza.OtworzPolaczenie();
            try
            {
                Uprawnienie uprawnienie = Uprawnienie.SzukajUprawnienie(permission, baza);
                // Closed before delegating, because the overload opens its own connection and
                // transaction.
                baza.ZamknijPolaczenie();
                return UsunUprawnienie(uprawnienie);
            }
            catch
            {
                baza.ZamknijPolaczenie();
                MessageBox.Show("Usuwanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

		public bool UsunUprawnienie(Uprawnienie uprawnienie)
		{
			baza.OtworzPolaczenie();
			baza.OtworzTransakcje();
			try
			{
				uprawnienie.UsunUprawnienie(baza);
				baza.ZamknijTransakcje(true);
				baza.ZamknijPolaczenie();
				return true;
			}
			catch
			{
				baza.ZamknijTransakcje(false);
				baza.ZamknijPolaczenie();
				MessageBox.Show("Usuwanie nie powiodło się","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
		}

        public Uprawnienie ZnajdzUprawnienie(String permission)
        {
            return Uprawnienie.SzukajUprawnienie(permission, this.baza);
        }


        public void DodajUprawnienie()
		{
            frmDM.DopiszUprawnienie();
			// ShowDialog blocks until the dialog closes; the save happens in the dialog's OK
			// handler through DodajUprawnienie(Uprawnienie).
			frmDM.ShowDialog();
			while(frmDM.Visible)
				Thread.Sleep(100);
		}

        public void ModyfikujUprawnienie(String permission)
		{
            // Loads the stored record by name so the dialog starts from its current values.
            Uprawnienie uprawnienie = Uprawnienie.SzukajUprawnienie(permission,this.baza);
            frmDM.ModyfikujUprawnienie(uprawnienie);
			frmDM.ShowDialog();
			while(frmDM.Visible)
				Thread.Sleep(100);
		}
		public void ShowPermissions(Uprawnienia upr,MainMenu menu)
		{
			frmMain.Upr(upr,menu);
		}

        public bool ModyfikujUprawnienie(Uprawnienie uprawnienie)
		{
			baza.OtworzPolaczenie();
			baza.OtworzTransakcje();
			try
			{
				uprawnienie.ModyfikujUprawnienie(baza);
				baza.ZamknijTransakcje(true);
				baza.ZamknijPolaczenie();
				return true;
			}
			catch(Exception e)
			{
				baza.ZamknijTransakcje(false);
				baza.ZamknijPolaczenie();
				MessageBox.Show("Modyfikowanie nie powiodło się","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Error);
				Console.WriteLine(e.ToString());
				return false;
			}
		}

        public bool CzyWidoczny()
		{
			return frmMain.Visible;
		}
		public void UkryjSlownik()
		{
			frmMain.Hide();
			if(wywolujaca != null)
			{
				wywolujaca.Show();
				wywolujaca.Select();
			}
		}

        internal System.Data.DataTable DajTypy()
        {
            return TypUpr.DajTypUprWszystkie(baza);
        }
    }

}
