/*
 * Controller for the permission-type dictionary: it owns the list form and the add dialog, and it
 * runs each database change through DostepBd. Only one instance exists per process; the private
 * constructor records it in static fields and DajSlownik hands it out. The forms call back into
 * it. OdswiezDane reloads the decoded table, the add and delete methods wrap TypUpr's database
 * calls in a connection and transaction, and UkryjSlownik hides the list and returns to the
 * calling form. Database errors inside the try blocks are caught here, shown in a message box and
 * returned as false.
 */
using Infra.Bazy;
using Infra.Konwersje;
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;

using Infra.Bezpieczenstwo;

namespace Infra.LoginManager
{
	/// <summary>
	/// opis klasy SlTypowUpr
	/// </summary>
	public sealed class SlTypowUpr
	{
		#region pola publiczne
		private FrmSlTypowUpr frmMain;
		private FrmSlTypowUprDM frmDM;
		/// <summary>
		/// Set by the constructor; being static, it lets DajSlownik return the first instance to
		/// every later caller.
		/// </summary>
		private static SlTypowUpr slTypowUpr;
		private static bool istnieje;
		private DostepBd baza;
		/// <summary>
		/// The form passed to PokazSlownik and restored by UkryjSlownik; it is null until the first
		/// PokazSlownik.
		/// </summary>
		private Form wywolujaca;
		#endregion
		#region metody publiczne		
		public void Upr(Uprawnienia upr, MainMenu menu)
		{
			this.frmMain.Upr(upr,menu);}
		/// <summary>
		/// Both forms are built here once and reused for the controller's lifetime.
		/// </summary>
		private SlTypowUpr(DostepBd baza, MainMenu menu)
		{
			//konstruktor prywatny, obiekt wyprodukujemy sobie sami
			this.frmMain=new FrmSlTypowUpr(this,menu);
			this.frmDM=new FrmSlTypowUprDM(this);
			SlTypowUpr.istnieje=true;
			SlTypowUpr.slTypowUpr=this;
			this.baza=baza;}
		/// <summary>
		/// produkuje nowy obiekt SlTypowUpr, lub przekazuje wskazany
		/// </summary>
		/// <param name="baza">dostep do bazy
		/// </param>
		public static SlTypowUpr DajSlownik(DostepBd baza, MainMenu menu)
		{
			// A later caller gets the existing instance, and its baza and menu arguments are not
			// used.
			if(istnieje){return slTypowUpr;}
			return new SlTypowUpr(baza,menu);}
		public void PokazSlownik(System.Windows.Forms.Form wywolujaca)
		{
			this.wywolujaca=wywolujaca;
			// The data is reloaded on every show, so changes made since the last display appear.
			this.frmMain.UstawDane(this.OdswiezDane());
			this.frmMain.Show(wywolujaca);}
		internal DataTable OdswiezDane()
		{
			return TypUpr.DajTypUprWszystkie(baza);}
		public bool DodajTypUpr(TypUpr typUpr)
		{
			// The connection and transaction are opened before the try, so a failure there reaches
			// the caller as an exception rather than as false.
			this.baza.OtworzPolaczenie();
			this.baza.OtworzTransakcje();
			try
			{
				typUpr.DopiszTypUpr(this.baza);
				// On success the transaction is ended with true, on failure with false, and the
				// connection is closed on both paths.
				this.baza.ZamknijTransakcje(true);
				this.baza.ZamknijPolaczenie();
				return true;}
			catch(Exception e)
			{
				this.baza.ZamknijTransakcje(false);
				this.baza.ZamknijPolaczenie();
				System.Windows.Forms.MessageBox.Show("Dopisywanie nie powiodło się","Błąd",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);				
				Console.WriteLine(e.ToString());
				return false;}}
		public bool UsunTypUpr(string typ)
		{
			this.baza.OtworzPolaczenie();
			try
			{
				// SzukajTypUpr returns null when no row matches; the overload below then fails
				// inside its own try and reports the failure. This connection is closed first
				// because the overload opens its own.
				TypUpr typUpr=TypUpr.SzukajTypUpr(typ,this.baza);
				this.baza.ZamknijPolaczenie();
				return this.UsunTypUpr(typUpr);}
			catch
			{
				this.baza.ZamknijPolaczenie();
				System.Windows.Forms.MessageBox.Show("Usuwanie nie powiodło się","Błąd",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);				
				return false;}}
		public bool UsunTypUpr(TypUpr typUpr)
		{
			this.baza.OtworzPolaczenie();
			this.baza.OtworzTransakcje();
			try
			{
				typUpr.UsunTypUpr(this.baza);
				this.baza.ZamknijTransakcje(true);
				this.baza.ZamknijPolaczenie();
				return true;}
			catch
			{
				this.baza.ZamknijTransakcje(false);
				this.baza.ZamknijPolaczenie();
				System.Windows.Forms.MessageBox.Show("Usuwanie nie powiodło się","Błąd",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);				
				return false;}}
		/// <summary>
		/// wyszukuje typ uprawnienia
		/// </summary>
		/// <param name="typ">nazwa typu</param>
		/// <returns>obiekt typu uprawnienia</returns>
		public TypUpr ZnajdzGrupa(string typ)
		{
			// Returns null when the name is not found.
			return TypUpr.SzukajTypUpr(typ,this.baza);}
		public void DodajTypUpr()
		{
			// The shared dialog is reset before ShowDialog blocks until the dialog closes.
			this.frmDM.DopiszTypUpr();
			this.frmDM.ShowDialog();
			while(this.frmDM.Visible) Thread.Sleep(100);}
		public bool CzyWidoczny()
		{
			return this.frmMain.Visible;}
		/// <summary>
		/// Called from the list form's Closing handler in place of actually closing it.
		/// </summary>
		public void UkryjSlownik()
		{
			this.frmMain.Hide();
			if(this.wywolujaca!=null)
			{
				// Runs only when PokazSlownik has recorded a calling form.
				this.wywolujaca.Show();
				this.wywolujaca.Select();}}
		#endregion
	}}
