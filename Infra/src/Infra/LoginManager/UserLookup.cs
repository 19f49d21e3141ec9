/*
 * Provides one shared user-administration controller that owns a user list window, an add/edit
 * dialog and a search dialog, and runs the database and permission work behind them. DajSlownik
 * hands out the single instance; the dialogs call back into it to reload data, look users up, and
 * return a chosen user through znaleziony. Writes follow the same pattern: open the connection,
 * open a transaction, commit and close on success, or roll back, close and show an error box.
 * Modal dialogs are shown with ShowDialog and then polled until hidden before results are read.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Infra.LoginManager
{
	public sealed class UserLookup
	{
		private FrmSlUzytkownikow frmMain;
		private FrmSlUzytkownikowDM frmDM;
		private UserSearchForm frmS;
		/// <summary>
		/// Holds the single instance; it is set inside the constructor, so the first DajSlownik
		/// call fixes it.
		/// </summary>
		private static UserLookup slUzytkownikow;
		private static bool istnieje;
		private	Infra.Bazy.DostepBd baza;
		private Form wywolujaca;

		/// <summary>
		/// Set by the search form's Ok handler and read by SelectUser; null means nothing was
		/// chosen.
		/// </summary>
		internal Uzytkownik znaleziony;
		private ZarzBazami zarzBazami;
		private ZarzUprawnieniami zarzUpr;

		private UserLookup(Infra.Bazy.DostepBd baza, MainMenu menu, ZarzBazami zarzBazami, ZarzUprawnieniami zarzUpr)
		{
			frmMain = new FrmSlUzytkownikow(this, menu);
			frmDM = new FrmSlUzytkownikowDM(this);
			frmS = new UserSearchForm(this);
			this.zarzBazami = zarzBazami;
			this.zarzUpr = zarzUpr;
			istnieje = true;
			slUzytkownikow = this;
			this.baza = baza;
		}

		public void ApplyPermissions(Infra.Bezpieczenstwo.Uprawnienia upr, MainMenu menu)
		{
			frmMain.ApplyPermissions(upr, menu);
			frmDM.ApplyPermissions(upr, menu);
			frmS.ApplyPermissions(upr, menu);
		}

		/// <summary>
		/// Returns the existing instance when there is one, so arguments passed on later calls are
		/// ignored, including a different database access object.
		/// </summary>
		public static UserLookup DajSlownik(Infra.Bazy.DostepBd baza,MainMenu menu, ZarzBazami zarzBazami, ZarzUprawnieniami zarzUpr)
		{
			if (istnieje)
			{
				return slUzytkownikow;
			}
			else
			{
				return new UserLookup(baza, menu,zarzBazami,zarzUpr);
			}
		}

		/// <summary>
		/// Remembers the caller so that HideLookup can bring it back, and reloads the list before
		/// showing the window.
		/// </summary>
		public void PokazSlownik(Form wywolujaca)
		{
			this.wywolujaca = wywolujaca;
			frmMain.UstawDane(OdswiezDane());
			frmMain.Show(wywolujaca);
		}

		internal DataTable OdswiezDane()
		{
			return Uzytkownik.DajUzytkownikWszystkie(this.baza);
		}

		public bool DodajUzytkownik(Uzytkownik uzytkownik)
		{
			baza.OtworzPolaczenie();
			baza.OtworzTransakcje();
			try
			{
				uzytkownik.DopiszUzytkownik(baza);
				baza.ZamknijTransakcje(true);
				baza.ZamknijPolaczenie();
				return true;
			}
			catch (Exception e)
			{
				baza.ZamknijTransakcje(false);
				baza.ZamknijPolaczenie();
				MessageBox.Show("Dopisywanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Console.WriteLine(e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Looks the user up on a short-lived connection, closes it, then delegates to the
		/// overload, which opens its own connection and transaction. A lookup failure shows a
		/// message here; a delete failure is reported by the overload.
		/// </summary>
		public bool UsunUzytkownik(string login)
		{
			baza.OtworzPolaczenie();
			try
			{
				Uzytkownik uzytkownik = Uzytkownik.SzukajUzytkownik(login, baza);
				baza.ZamknijPolaczenie();
				return this.UsunUzytkownik(uzytkownik);
			}
			catch
			{
				baza.ZamknijPolaczenie();
				MessageBox.Show("Usuwanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}

		public bool UsunUzytkownik(Uzytkownik uzytkownik)
		{
			baza.OtworzPolaczenie();
			baza.OtworzTransakcje();
			try
			{
				uzytkownik.UsunUzytkownik(baza);
				baza.ZamknijTransakcje(true);
				baza.ZamknijPolaczenie();
				return true;
			}
			catch
			{
				baza.ZamknijTransakcje(false);
				baza.ZamknijPolaczenie();
				MessageBox.Show("Usuwanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
		}

		/// <summary>
		/// Clears any earlier choice first, so cancelling or closing the search dialog returns null
		/// rather than a stale user.
		/// </summary>
		public Uzytkownik SelectUser()
		{
			znaleziony = null;
			frmS.UstawDane(OdswiezDane());
			frmS.ShowDialog();
			while (frmS.Visible)
			{
				System.Threading.Thread.Sleep(100);
			}
			return znaleziony;
		}

		public Uzytkownik FindUserByLogin(string login)
		{
			return Uzytkownik.SzukajUzytkownik(login, baza);
		}

		public DataTable FindUserRowsByLogin(string login)
		{
			return Uzytkownik.DajUzytkownikLogin(login, this.baza);
		}

		/// <summary>
		/// DopiszUzytkownik prepares the dialog for a new record before it is shown modally.
		/// </summary>
		public void DodajUzytkownik()
		{
			frmDM.DopiszUzytkownik();
			frmDM.ShowDialog();
			while (frmDM.Visible)
			{
				System.Threading.Thread.Sleep(100);
			}
		}
		
		/// <summary>
		/// Any text that is not a whole int, including an empty string, counts as 0.
		/// </summary>
		private int DajLiczbe(string liczba){
			int retValue;
			if(int.TryParse(liczba, out retValue))
				return retValue;
			else
				return 0;
		}
		
		/// <summary>
		/// Proposes a login by stripping trailing digits and adding one to the highest numeric
		/// suffix among logins with that prefix. For example, "jan12" gives the prefix "jan";
		/// existing "jan", "jan3", "jan12" and "janek" give 0, 3, 12 and 0, so the proposal is
		/// "jan13". If the dialog returns data, database access is granted to the new login and the
		/// source user's permissions are copied to it. The method returns the new login, or null
		/// when cancelled.
		/// </summary>
		internal string KopiaUzytkownik(string login){
			Uzytkownik uzytkownik = Uzytkownik.SzukajUzytkownik(login, this.baza);
			string loginBezLiczb = login;
			while(loginBezLiczb.Length > 0 && char.IsDigit(loginBezLiczb[loginBezLiczb.Length-1]))
				loginBezLiczb = loginBezLiczb.Substring(0, loginBezLiczb.Length - 1);
			// When the whole login is digits the prefix is empty, so every non-null login matches
			// and its full text is parsed as the suffix.
			Int32 liczba = Uzytkownik.DajUzytkownikWszystkie(this.baza).Rows.Cast<DataRow>()
				.Where(r => !r.IsNull("Login"))
				.Select(r => new {r, l = (string)r["Login"]})
				.Where(e => e.l.StartsWith(loginBezLiczb))
				.Select(e => new {e, liczba = DajLiczbe(e.l.Substring(loginBezLiczb.Length))})
				.Max(e => e.liczba);
			
			uzytkownik.login = loginBezLiczb + (liczba + 1).ToString();
			frmDM.KopiaUzytkownik(uzytkownik);
			frmDM.ShowDialog();
			while (frmDM.Visible)
			{
				System.Threading.Thread.Sleep(100);
			}
			Uzytkownik noweDane = frmDM.DaneWprowadzone;
			if(noweDane != null){
				zarzBazami.ZmienDostep(uzytkownik.dataBase, noweDane.login);
				// Permissions are read for the source login. Entries without a sign get "+ " or "-
				// " from Given, where a null Given counts as granted and otherwise only the text
				// "True" in any case grants.
				DataTable uprawnienia = zarzUpr.DajUprawnieniaUzytkownika(login);
				foreach(DataRow r in uprawnienia.Rows){
					if(!r.IsNull("Permission")){
						string permission = (string)r["Permission"];
						if(!permission.StartsWith("+") && !permission.StartsWith("-")){
							bool given = true;
							if(!r.IsNull("Given"))
								given = string.Equals(bool.TrueString, (string)r["Given"], System.StringComparison.CurrentCultureIgnoreCase);
							if(given)
								permission = "+ " + permission;
							else
								permission = "- " + permission;
							r["Permission"] = permission;
						}
					}
				}
				zarzUpr.ModifyUser(uprawnienia, noweDane.login);
				return noweDane.login;
			}
			return null;
		}

		public void EditUserByLogin(string login)
		{
			Uzytkownik uzytkownik = Uzytkownik.SzukajUzytkownik(login, this.baza);
			frmDM.ModyfikujUzytkownik(uzytkownik);
			frmDM.ShowDialog();
			while (frmDM.Visible)
			{
				System.Threading.Thread.Sleep(100);
			}
		}

		/// <summary>
		/// The entered password is checked against the stored record, not the passed object. The
		/// check is skipped when the current session is INFRA or ADMIN. A mismatch rolls back and
		/// returns false without writing.
		/// </summary>
		public bool ChangePassword(Uzytkownik uzytkownik, string haslo)
		{
			baza.OtworzPolaczenie();
			baza.OtworzTransakcje();
			try
			{
				if (!Uzytkownik.SzukajUzytkownik(uzytkownik.login, baza).SprawdzHaslo(haslo)&&CryptoInit.Permissions.Login != "INFRA"&&CryptoInit.Permissions.Login != "ADMIN")
				{
					MessageBox.Show("Błędne hasło użytkownika", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					baza.ZamknijTransakcje(false);
					baza.ZamknijPolaczenie();
					return false;
				}
				uzytkownik.ModyfikujUzytkownik(baza);
				baza.ZamknijTransakcje(true);
				baza.ZamknijPolaczenie();
				return true;
			}
			catch (Exception e)
			{
				baza.ZamknijTransakcje(false);
				baza.ZamknijPolaczenie();
				MessageBox.Show("Modyfikowanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Console.WriteLine(e.ToString());
				return false;
			}
		}

		public bool UpdateUserWithoutPassword(Uzytkownik uzytkownik)
		{
			baza.OtworzPolaczenie();
			baza.OtworzTransakcje();
			try
			{
				uzytkownik.ModyfikujUzytkownikBezHasla(baza);
				baza.ZamknijTransakcje(true);
				baza.ZamknijPolaczenie();
				return true;
			}
			catch (Exception e)
			{
				baza.ZamknijTransakcje(false);
				baza.ZamknijPolaczenie();
				MessageBox.Show("Modyfikowanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				Console.WriteLine(e.ToString());
				return false;
			}
		}

		public bool IsVisible()
		{
			return frmMain.Visible;
		}

		/// <summary>
		/// Returns focus to the form given to PokazSlownik, if any.
		/// </summary>
		public void HideLookup()
		{
			frmMain.Hide();
			if (wywolujaca!=null)
			{
				wywolujaca.Show();
				wywolujaca.Select();
			}
		}
	}
}
