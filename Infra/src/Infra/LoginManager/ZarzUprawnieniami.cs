/*
 * Controls the permissions window through one shared instance and carries out permission changes
 * and imports against the database. DajSlownik creates the instance once; PokazSlownik loads all
 * users into the form, which then asks this class for permission lists of users and groups. The
 * form hands edited tables back to ModifyUser or ModyfikujGrupe, and each of these commits or
 * rolls back its own transaction. ImportUprawnien asks two yes/no questions and passes the answers
 * to ImportUprawnienInt. That method decrypts a Base64 file into a DataSet, records which groups
 * existed beforehand, then in one transaction removes, adds and grants permissions and creates or
 * updates groups.
 */
using Infra.Konwersje;
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Infra.LoginManager
{
    public class ZarzUprawnieniami
    {
       
        private FrmZarzUprawnieniami frmMain;
        

        static private ZarzUprawnieniami zarzUprawnieniami;
        /// <summary>
        /// Set only by the private constructor; after the first call, DajSlownik returns the stored
        /// instance and ignores the arguments it is given.
        /// </summary>
        static bool istnieje;
        Bazy.DostepBd baza;
        Form wywolujaca;

        //Konstruktor prywatny
        private ZarzUprawnieniami(Bazy.DostepBd baza, MainMenu menu)
        {
            frmMain = new FrmZarzUprawnieniami(this, menu);
            istnieje = true;
            zarzUprawnieniami = this;
            this.baza = baza;
        }


        public void ApplyPermissions(Bezpieczenstwo.Uprawnienia upr, MainMenu menu)
        {
            frmMain.Upr(upr, menu);
        }

        public static ZarzUprawnieniami DajSlownik(Bazy.DostepBd baza, MainMenu menu)
        {
            if (istnieje)
            {
                return zarzUprawnieniami;
            }
            else
            {
                return new ZarzUprawnieniami(baza, menu);
            }
        }

        #region [*** Public ***]
        public void PokazSlownik(Form wywolujaca)
        {
            this.wywolujaca = wywolujaca;
            frmMain.UstawDane(OdswiezDane());
            frmMain.Show(wywolujaca);

        }
        
        internal DataTable OdswiezDane()
        {
            return Uzytkownik.DajUzytkownikWszystkie(baza);

        }
        /// <summary>
        /// Lists the permissions of the login held in CryptoInit.Permissions, not the full
        /// permission list.
        /// </summary>
        internal DataTable DajUprawnieniaWszystkie()
        {
            return LoginManager.Uprawnienie.DajUprawnieniaUzytkownika(CryptoInit.Permissions.Login, baza);
        }
        internal DataTable DajUprawnieniaUzytkownika(string login)
        {
            // The login INFRA is given the full permission list; any other login gets only its own
            // permissions.
            if (login == "INFRA") return Uprawnienie.DajUprawnienieWszystkie(baza);
            else return Uprawnienie.DajUprawnieniaUzytkownika(login, baza);
        }
        internal DataTable DajUprawnieniaUzytkownikaEdycja(string login)
        {
            return LoginManager.Uprawnienie.DajUprawnieniaUzytkownikaEdycja(login, baza);
        }

        /// <summary>
        /// Connection and transaction are opened outside the try, so errors there reach the caller.
        /// Errors while saving roll back, close the connection, show an error and return false.
        /// </summary>
        internal bool ModifyUser(DataTable dt, string login)
        {
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                Uprawnienie.ModyfikujUprawnieniaUzytkownika(dt, login, baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Aktualizacja użytkownika zakończona pomyślnie", "Uwaga!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception ex)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Aktualizacja użytkownika nie powiodła się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Same pattern as ModifyUser, applied to one group's permissions.
        /// </summary>
        internal bool ModyfikujGrupe(DataTable dt, string group)
        {
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                LoginManager.Uprawnienie.ModyfikujUprawnieniaGrupy(dt, group, baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Aktualizacja grupy zakończona pomyślnie", "Uwaga!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            catch (Exception ex)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Aktualizacja grupy nie powiodła się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        #endregion
        public bool IsVisible()
        {
            return frmMain.Visible;
        }

        public void HideDictionary()
        {
            frmMain.PerformCheck();
            frmMain.Hide();
            if (wywolujaca != null)
            {
                wywolujaca.Show();
                wywolujaca.Select();
            }
        }

        internal DataTable DajGrupyWszystkie()
        {
            return Grupa.DajGrupaWszystkie(baza);
        }

        internal DataTable DajUprawnieniaGrupy(string grupa)
        {
            return Uprawnienie.DajUprawnieniaGrupy(grupa, baza);
        }

        /// <summary>
        /// Both questions are asked before any work starts. A failure shows an error and is
        /// rethrown, so the caller still sees the exception; success shows a note asking the user
        /// to review the permissions.
        /// </summary>
        public void ImportUprawnien(string plik)
        {
            DialogResult odpowiedzTworzyc = Standardy.OknaDialogowe.TakNie("Czy tworzyć nieistniejące grupy?");
            DialogResult odpowiedzUaktualniac = Standardy.OknaDialogowe.TakNie("Czy uaktualniać istniejące grupy?");
            try
            {
                ImportUprawnienInt(plik, odpowiedzTworzyc == DialogResult.Yes, odpowiedzUaktualniac == DialogResult.Yes);
                Standardy.OknaDialogowe.AsteriskSzablon("Uprawnienia zostały zaimportowane. Proszę przejrzeć listę aktualnych uprawnień", "Uwaga.");
            }
            catch (Exception)
            {
                Standardy.OknaDialogowe.ErrorSzablon("Import uprawnień nie powiódł się.", "Błąd!");
                throw;
            }
        }

        public void ImportUprawnienInt(string plik, bool tworzcNieistniejaceGrupy, bool uaktualniacIstniejaceGrupy)
        {
            // Maps each group name in the file to whether that group already existed before the
            // import, so the grant step can tell new groups from old ones.
            Hashtable visited = new Hashtable();
            Kryptografia.RijndaelCrypto crypto = new Kryptografia.RijndaelCrypto(CryptoInit.key, CryptoInit.iv);
            System.Data.DataSet dataSet = new DataSet();
            string strFileContent = "";
            System.IO.StreamReader sr = new System.IO.StreamReader(plik);
            strFileContent = sr.ReadToEnd();
            sr.Close();
            // The file holds Base64 text. It is decoded, decrypted with the CryptoInit key and IV,
            // read as UTF-16 and trimmed by Strings.Obetnij before being parsed as XML.
            strFileContent = Strings.Obetnij(System.Text.Encoding.Unicode.GetString(crypto.DeCipher(Convert.FromBase64String(strFileContent))));
            dataSet.ReadXml(new System.IO.StringReader(strFileContent));
            dataSet.GetXml();
            // This pass runs before the transaction opens, so its lookups see the groups as they
            // were before the import.
            foreach (DataRow row in dataSet.Tables["UprawnieniaFirm"].Rows)
            {
                try
                {
                    // Hashtable.Add throws on a repeated name and the catch skips that row, so the
                    // first row decides. For example, three rows naming group X record X once.
                    if (Grupa.SzukajGrupa(row["gNazwa"].ToString(), baza) == null) visited.Add(row["gNazwa"].ToString(), false);
                    else visited.Add(row["gNazwa"].ToString(), true);
                }
                catch
                {
                    continue;
                }
            }
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                // Rows are taken from the DataSet's first table.
                foreach (DataRow row in dataSet.Tables[0].Rows)
                {

                    // A row whose Nadane is false deletes the permission with that Id, and the row
                    // is skipped whether or not the delete succeeds. bool.Parse throws on any text
                    // but true or false, which rolls back the whole import.
                    if (!bool.Parse(row["Nadane"].ToString()))
                    {
                        Uprawnienie deleteUpr = new Uprawnienie(row["Id"].ToString(), "", "", "", new DateTime());
                        try
                        {
                            deleteUpr.UsunUprawnienie(baza);
                        }
                        catch 
                        {
                            continue; 
                        }
                        
                        
                        continue;
                    }
                    Grupa group = null;
                    string groupName = "";
                    Uprawnienie upr = null;
                    // DataWaznosci must parse as a date. Years before 1900 are stored as
                    // 0001-01-01, so 1899-12-30 becomes 0001-01-01.
                    DateTime? wazneDo = DateTime.Parse(row["DataWaznosci"].ToString());
                    if (((DateTime) wazneDo).Year < 1900) wazneDo = new DateTime(1, 1, 1);

                    upr = new Uprawnienie(row["Id"].ToString(), row["Opis"].ToString(), row["Specjalne"].ToString(), "Ogólny", (DateTime)wazneDo);
                    try
                    {
                        // Any failure while adding the permission is swallowed, and the row still
                        // goes on to the grants below.
                        upr.DopiszUprawnienie(baza);
                    }
                    catch 
                    {
                    }
                    // Each granted permission from the file is also granted to the login ADMIN.
                    // This call is outside any inner try, so a failure here rolls back the import.
                    LoginManager.Uprawnienie.ModyfikujUprawnieniaUzytkownika(upr.permission, bool.Parse(row["Nadane"].ToString()), "ADMIN", baza);
                    
                    
                    try
                    {
                        group = Grupa.SzukajGrupa(row["gNazwa"].ToString(), baza);
                        

                    }
                    catch { }
                    try
                    {
                        groupName = row["gNazwa"].ToString();
                    }
                    catch
                    {

                    }
                    
                    // A group is created only when the lookup found nothing, the row names a group
                    // and creation was allowed; the new group gets the row's permission at once.
                    if (group == null && groupName.Length > 0 && tworzcNieistniejaceGrupy)
                    {
                        group = new Grupa(row["gNazwa"].ToString(), row["gOpis"].ToString());
                        group.DopiszGrupa(baza);
                        
                        LoginManager.Uprawnienie.ModyfikujUprawnieniaGrupy(upr.permission, group.name, baza);
                    }


                    // A group that did not exist before the import (visited) also takes the
                    // permissions of its later rows. With both options on, a new group is given
                    // the same permission a second time, which leaves one row.
                    if(group != null && groupName.Length > 0 && (uaktualniacIstniejaceGrupy || Equals(visited[groupName], false)))
                    {
                        Uprawnienie.ModyfikujUprawnieniaGrupy(upr.permission, group.name, baza);
                    }
                }
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
            }
            catch
            {
                // Any exception in the second pass rolls back the transaction and closes the
                // connection before being rethrown to ImportUprawnien.
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();

                throw;
            }
            
        }

        
    }
}
