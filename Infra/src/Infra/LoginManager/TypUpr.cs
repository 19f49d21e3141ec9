/*
 * Reads and writes permission-type names in the PermissionTypes table, whose Type column holds
 * each name as the Base64 text of its ciphered UTF-16 bytes. Inserts, deletes and lookups encode
 * the name that way before using it as query parameter @0. Reads reverse the steps: Base64 to
 * bytes, DeCipher, UTF-16 string, then Strings.Obetnij. A match by name therefore needs Cipher to
 * give the same bytes for the same name every time.
 */
using Infra.Bazy;
using Infra.Konwersje;
using System;
using System.Data;
using System.Text;

namespace Infra.LoginManager
{
	/// <summary>
	/// opis klasy TypUpr
	/// </summary>
	public sealed class TypUpr
	{
		#region pola publiczne
		/// <summary>
		/// Nazwa typu uprawnienia (typ)
		/// </summary>
		public string typ;
		/// <summary>
		/// konstruktor
		/// </summary>
		public TypUpr(string typ)
		{
			this.typ=typ;}
		#endregion
		#region metody publiczne
		/// <summary>
		/// Rozszyfrowuje tabelę typów uprawnień
		/// </summary>
		/// <param name="tabelaOrg">tabela do rozszyfrowania</param>
		/// <returns>rozszyfrowana tabela</returns>
		private static System.Data.DataTable DeszyfrujTabele(System.Data.DataTable tabelaOrg)
		{
			// The new table is named "Typy", the name the list form's grid style expects, and
			// keeps only the decoded Type column; other source columns are dropped.
			DataTable tabela=new DataTable("Typy");
			tabela.Columns.Add("Type",System.Type.GetType("System.String"));
			foreach(DataRow wiersz in tabelaOrg.Rows)
			{
				tabela.Rows.Add(new object[]{Konwersje.Strings.Obetnij(
						System.Text.Encoding.Unicode.GetString(
						CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)wiersz["Type"]))))});}
			return tabela;}
		public static TypUpr SzukajTypUpr(string typ,DostepBd baza)
		{
			DataRow wiersz;
			byte[] zaszyf2=CryptoInit.crypto.Cipher(System.Text.Encoding.Unicode.GetBytes(typ));
			// Parameter @0 is given as value, DbType.String and length; for example, 10 ciphered
			// bytes give a 16-character Base64 string, so the length is 16.
			DataTable tabela=baza.PolDajDT_DA("select * from PermissionTypes where Type=@0",
				new object[]{System.Convert.ToBase64String(zaszyf2),
								System.Data.DbType.String,
								System.Convert.ToBase64String(zaszyf2).Length});
			// An empty result makes Rows[0] throw, which is turned into null; with several matches
			// the first row is used.
			try{wiersz=tabela.Rows[0];}
			catch{return null;}
			return new TypUpr(
				Konwersje.Strings.Obetnij(System.Text.Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(
				Convert.FromBase64String((string)wiersz["Type"])))));}
		public static DataTable DajTypUprWszystkie(DostepBd baza)
		{
			DataTable tabela=TypUpr.DeszyfrujTabele(baza.PolDajDT_DA("select * from PermissionTypes", "Typy"));
			// Keyed on the decoded name, so setting the key throws if two rows decode to the same
			// name.
			tabela.PrimaryKey=new DataColumn[]{tabela.Columns["Type"]};
			return tabela;}
		public void UsunTypUpr(DostepBd baza)
		{
			byte[] zaszyf2;
			zaszyf2=System.Text.Encoding.Unicode.GetBytes(this.typ);
			zaszyf2=CryptoInit.crypto.Cipher(zaszyf2);
			// Deletes every row whose stored value equals this name's encoding.
			baza.PolBezW("delete from PermissionTypes where Type=@0",
				new object[]{
								System.Convert.ToBase64String(zaszyf2),
								System.Data.DbType.String,
								System.Convert.ToBase64String(zaszyf2).Length});}
		public void DopiszTypUpr(DostepBd baza)
		{
			byte[] zaszyf2;
			zaszyf2=System.Text.Encoding.Unicode.GetBytes(this.typ);
			zaszyf2=CryptoInit.crypto.Cipher(zaszyf2);
			// Uses the same encoding as the lookup, so SzukajTypUpr can find the inserted row.
			baza.PolBezW("insert into PermissionTypes values(@0)",
				new object[]{
								System.Convert.ToBase64String(zaszyf2),
								System.Data.DbType.String,
								System.Convert.ToBase64String(zaszyf2).Length});}
		#endregion
	}}
