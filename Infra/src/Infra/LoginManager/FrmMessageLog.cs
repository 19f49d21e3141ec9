/*
 * Shows log entries in a grid, filtered by date range, group, type and a row limit, and lets the
 * user copy or export them as text. Every filter change, the refresh button and the timer call
 * OdswiezDane, which reads the filters on the UI thread and hands them to a background worker. The
 * worker fills a fresh dataset through the controller, and the completion handler merges it into
 * the bound dataset while keeping the grid position. The blokadaOswiezania flag links these steps:
 * it is raised before a load starts and cleared only when that load completes.
 */
namespace Infra.LoginManager
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using Infra.Formy;
    using Infra.Standardy;
    using Infra.Typy;

    /// <summary>
    /// Okno wykorzystywane do wyswietlania dziennika wszystkich operacji i powiadomien systemu
    /// </summary>
    public partial class FrmMessageLog : Form
    {
        /// <summary>
        /// Controller given to the constructor; it supplies the known groups and types and fills
        /// datasets with log rows.
        /// </summary>
        private CntrlMessageLog cntrl;
        /// <summary>
        /// While true, OdswiezDane does nothing. This keeps a second RunWorkerAsync from being
        /// called on a busy worker, and it mutes the ValueChanged and SelectedIndexChanged events
        /// that fire while Load sets up the filters.
        /// </summary>
        private bool blokadaOswiezania;

        /// <summary>
        /// Konstruktor okna wykorzystywanego do wyswietlania dziennika wszystkich operacji i powiadomien systemu
        /// </summary>
        /// <param name="cntrl">Obiekt zawierajacy udostepnione z zewnatrz metody</param>
        public FrmMessageLog(CntrlMessageLog cntrl)
        {
            this.InitializeComponent();
            this.cntrl = cntrl;
            // Word wrap lets long messages span several lines; AutoSizeRows after each load and on
            // resize then sets the row heights.
            this.dgDziennik.Styles.Normal.WordWrap = true;
        }

        private void OdswiezDane()
        {
            if (!this.blokadaOswiezania)
            {
                // The timer stays off while a load runs and is turned back on in the completion
                // handler only if auto-refresh is checked.
                this.tmrOdswiezanie.Enabled = false;
                this.blokadaOswiezania = true;
                this.loadingCircle1.Visible = true;
                this.loadingCircle1.Active = true;

                // A blank date edit gives a null bound, and only the date part of a set value is
                // kept.
                DateTime? dataOd = !this.ideDataOd.ValueIsDbNull ?
                    (DateTime?)this.ideDataOd.Value.Date : null;
                DateTime? dataDo = !this.ideDataDo.ValueIsDbNull ?
                    (DateTime?)this.ideDataDo.Value.Date : null;

                int liczbaWierszy = (int)this.numLiczbaWierszy.Value;

                // The "(wszystkie)" entry added in Load has code "", and this mapping turns it
                // into null, meaning no group filter.
                string grupa = this.cmbGrupa.SelectedValue as string;

                if (String.IsNullOrWhiteSpace(grupa))
                {
                    grupa = null;
                }

                int? typ = null;
                string typString = this.cmgTyp.SelectedValue as string;
                if (!String.IsNullOrWhiteSpace(typString))
                {
                    // A non-blank type code is parsed as an invariant-culture integer; blank again
                    // means no filter.
                    typ = int.Parse(typString, CultureInfo.InvariantCulture);
                }

                // The worker gets its arguments as one array in a fixed order: range, row limit,
                // group, type. bgwOdswiezDane_DoWork unpacks them by the same indexes.
                this.bgwOdswiezDane.RunWorkerAsync(new object[] { new PrzedzialCzasu(dataOd, dataDo), liczbaWierszy, grupa, typ });
            }
        }

        /// <summary>
        /// Walks the grid's selected row range from top to bottom. Rows not bound to a DataRowView,
        /// such as fixed header rows, are skipped, so selecting rows 3 to 5 gives three log rows
        /// when all three are bound.
        /// </summary>
        private DSMessageLog.MessageLogRow[] DajZaznaczoneWiersze()
        {
            // Pobieranie zaznaczonych wierszy
            List<DSMessageLog.MessageLogRow> indeksyZaznaczonychWierszy = new List<DSMessageLog.MessageLogRow>();
            for (int i = this.dgDziennik.Selection.TopRow; i <= this.dgDziennik.Selection.BottomRow; i++)
            {
                if (this.dgDziennik.Rows[i].DataSource is DataRowView dataRowView)
                {
                    DSMessageLog.MessageLogRow wiersz = (DSMessageLog.MessageLogRow)dataRowView.Row;
                    indeksyZaznaczonychWierszy.Add(wiersz);
                }
            }

            return indeksyZaznaczonychWierszy.ToArray();
        }

        /// <summary>
        /// Walks every non-fixed grid row, so the rows come in the grid's current display order,
        /// not the dataset's.
        /// </summary>
        private DSMessageLog.MessageLogRow[] DajWszystkieWiersze()
        {
            // Pobieranie wszystkich wierszy
            List<DSMessageLog.MessageLogRow> indeksyZaznaczonychWierszy = new List<DSMessageLog.MessageLogRow>(this.dgDziennik.Rows.Count - this.dgDziennik.Rows.Fixed);
            for (int i = this.dgDziennik.Rows.Fixed; i < this.dgDziennik.Rows.Count; i++)
            {
                if (this.dgDziennik.Rows[i].DataSource is DataRowView dataRowView)
                {
                    DSMessageLog.MessageLogRow wiersz = (DSMessageLog.MessageLogRow)dataRowView.Row;
                    indeksyZaznaczonychWierszy.Add(wiersz);
                }
            }

            return indeksyZaznaczonychWierszy.ToArray();
        }

        private string DajWierszLoguJakoString(DSMessageLog.MessageLogRow wiersz)
        {
            // Fields are joined with "; ", and the date is formatted in the current culture. A row
            // with Id 12 and Type 1 gives "12; <date>; <group>; 1; <message>".
            return string.Format("{0}; {1}; {2}; {3}; {4}", wiersz.Id, wiersz.DateTime, wiersz.Group, wiersz.Type, wiersz.Message);
        }

        /// <summary>
        /// Puts a line break between rows but none after the last one; an empty array gives an
        /// empty string.
        /// </summary>
        private string DajWierszeLoguJakoString(DSMessageLog.MessageLogRow[] wiersze)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < wiersze.Length; i++)
            {
                if (i > 0)
                {
                    sb.AppendLine();
                }
                sb.Append(this.DajWierszLoguJakoString(wiersze[i]));
            }

            return sb.ToString();
        }

        private void KopiujZaznaczone()
        {
            DSMessageLog.MessageLogRow[] zaznaczone = this.DajZaznaczoneWiersze();
            // Clipboard.SetText throws on an empty string, so nothing is copied when no rows are
            // found.
            if (zaznaczone.Length > 0)
            {
                Clipboard.SetText(this.DajWierszeLoguJakoString(zaznaczone));
            }
        }

        private void KopiujWszystkie()
        {
            DSMessageLog.MessageLogRow[] wszystkie = this.DajWszystkieWiersze();
            if (wszystkie.Length > 0)
            {
                Clipboard.SetText(this.DajWierszeLoguJakoString(wszystkie));
            }
        }

        /// <summary>
        /// With no rows selected, a warning is shown. If the save dialog is cancelled, nothing is
        /// written. Write errors are reported in a dialog instead of being thrown.
        /// </summary>
        private void EksportujZaznaczone()
        {
            DSMessageLog.MessageLogRow[] zaznaczone = this.DajZaznaczoneWiersze();
            if (zaznaczone.Length > 0)
            {
                string nazwaPliku = this.DajNazwePlikuDoEksportu();
                if (!String.IsNullOrEmpty(nazwaPliku))
                {
                    try
                    {
                        string dane = this.DajWierszeLoguJakoString(zaznaczone);
                        // WriteAllText overwrites any existing file at that path.
                        File.WriteAllText(nazwaPliku, dane);
                    }
                    catch (Exception e)
                    {
                        OknaDialogowe.ErrorSzablon("Wystąpił błąd przy zapisie pliku.", "Eksport", e);
                    }
                }
            }
            else
            {
                MessageBox.Show("Nie zaznaczono zdarzeń do eksportu", "Eksport",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Works like EksportujZaznaczone but over all rows, with its own message for an empty
        /// list.
        /// </summary>
        private void EksportujWszystkie()
        {
            DSMessageLog.MessageLogRow[] wszystkie = this.DajWszystkieWiersze();
            if (wszystkie.Length > 0)
            {
                string nazwaPliku = this.DajNazwePlikuDoEksportu();
                if (!String.IsNullOrEmpty(nazwaPliku))
                {
                    try
                    {
                        string dane = this.DajWierszeLoguJakoString(wszystkie);
                        File.WriteAllText(nazwaPliku, dane);
                    }
                    catch (Exception e)
                    {
                        OknaDialogowe.ErrorSzablon("Wystąpił błąd przy zapisie pliku.", "Eksport", e);
                    }
                }
            }
            else
            {
                MessageBox.Show("Nie można wykonać eksportu - lista zdarzeń jest pusta.", "Eksport",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns null when the user cancels; otherwise returns the chosen path.
        /// </summary>
        private string DajNazwePlikuDoEksportu()
        {
            string nazwaPliku = null;
            if (this.dlgZapiszLog.ShowDialog() == DialogResult.OK)
            {
                nazwaPliku = this.dlgZapiszLog.FileName;
            }

            return nazwaPliku;
        }

        private void FrmMessageLog_Load(object sender, EventArgs e)
        {
            // Raising the flag here stops the date edits and combo data sources set below from
            // each starting a load. Only the single call at the end starts one.
            this.blokadaOswiezania = true;
            this.ideDataDo.Value = DateTime.Now.Date;
            // By default the range runs from seven days ago to today.
            this.ideDataOd.Value = DateTime.Now.Date.AddDays(-7);

            C1.Win.C1FlexGrid.Column ipTypeColumn = this.dgDziennik.Cols[this.ds.MessageLog.TypeColumn.ColumnName];
            Bitmap imageInfo = ZensaRex.Properties.Resources.information;
            Bitmap imageWarning = ZensaRex.Properties.Resources.WarningHS;
            Bitmap imageCritical = ZensaRex.Properties.Resources.Critical;

            Hashtable imageMap = new Hashtable();
            // Keys are values of the Type column.
            imageMap.Add(CntrlMessageLog.TypWpisuInformacja, imageInfo);
            imageMap.Add(CntrlMessageLog.TypWpisuOstrzezenie, imageWarning);
            imageMap.Add(CntrlMessageLog.TypWpisuBlad, imageCritical);
            // The Type column shows only the icon mapped to its value, with no text.
            ipTypeColumn.ImageAndText = false;
            ipTypeColumn.ImageMap = imageMap;

            ObjectBindingList<KodOpis> gbl = new ObjectBindingList<KodOpis>();
            // The first entry, with an empty code, stands for no filter in both combos.
            gbl.Add(new KodOpis("", "(wszystkie)"));
            gbl.AddRange(this.cntrl.DajZnaneGrupy());
            this.bdsGrupy.DataSource = gbl;

            ObjectBindingList<KodOpis> tbl = new ObjectBindingList<KodOpis>();
            tbl.Add(new KodOpis("", "(wszystkie)"));
            tbl.AddRange(this.cntrl.DajZnaneTypy());
            this.bdsTypy.DataSource = tbl;

            this.blokadaOswiezania = false;
            this.OdswiezDane();
        }

        /// <summary>
        /// Runs on a worker thread and fills a new dataset, so the dataset bound to the grid is
        /// never touched off the UI thread.
        /// </summary>
        private void bgwOdswiezDane_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arg = (object[])e.Argument;
            PrzedzialCzasu przedzial = (PrzedzialCzasu)arg[0];
            int liczbaWierszy = (int)arg[1];
            string grupa = (string)arg[2];
            int? typ = (int?)arg[3];

            DSMessageLog ds = new DSMessageLog();
         
            this.cntrl.DajDane(grupa, typ, przedzial.DataOd, przedzial.DataDo, liczbaWierszy, ds);

            e.Result = ds;
        }

        /// <summary>
        /// Runs on the UI thread. A failed load is shown to the user, and the grid keeps its old
        /// rows.
        /// </summary>
        private void bgwOdswiezDane_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                OknaDialogowe.ErrorSzablon("Wystąpił błąd przy odświeżaniu danych", "Błąd", this, e.Error);
            }
            else
            {
                try
                {
                    DSMessageLog ds = (DSMessageLog)e.Result;

                    // The grid position is saved by the Id column so the same entry can be
                    // selected again after the rows are replaced.
                    PozycjaSiatki poz1 = this.dgDziennik._DajPozycjeSiatki(new string[] { this.ds.MessageLog.IdColumn.ColumnName });
                    // Redraw and binding stay suspended while the table is cleared and refilled,
                    // so the grid reacts once instead of for every row.
                    this.dgDziennik.Redraw = false;
                    this.bds.SuspendBinding();
                    this.ds.MessageLog.Clear();
                    this.ds.MessageLog.Merge(ds.MessageLog);
                    // AcceptChanges leaves the merged rows unmodified.
                    this.ds.AcceptChanges();
                    this.dgDziennik.AutoSizeRows();
                    this.bds.ResumeBinding();

                    this.dgDziennik._PrzywrocPozycjeSiatki(poz1);
                    this.dgDziennik.Redraw = true;
                }
                catch
                {

                }
            }

            // Hiding the spinner, re-arming the timer and releasing the flag run after both
            // success and error. Without releasing the flag, every later refresh would be ignored.
            try
            {
                this.loadingCircle1.Active = false;
                this.loadingCircle1.Visible = false;
            }
            catch
            { }

            if (this.chkAutoodswiezanie.Checked)
            {
                this.tmrOdswiezanie.Enabled = true;
            }

            this.blokadaOswiezania = false;
        }

        private void tmrOdswiezanie_Tick(object sender, EventArgs e)
        {
            this.OdswiezDane();
        }

        private void ideDataOd_ValueChanged(object sender, EventArgs e)
        {
            this.OdswiezDane();
        }

        private void ideDataDo_ValueChanged(object sender, EventArgs e)
        {
            this.OdswiezDane();
        }

        private void cmbGrupa_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OdswiezDane();
        }

        private void cmgTyp_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.OdswiezDane();
        }

        private void btnOdswiez_Click(object sender, EventArgs e)
        {
            this.OdswiezDane();
        }

        private void chkAutoodswiezanie_CheckedChanged(object sender, EventArgs e)
        {
            // If this is checked during a load, the timer restarts at once; ticks that arrive
            // before the load finishes are ignored because of the flag.
            this.tmrOdswiezanie.Enabled = this.chkAutoodswiezanie.Checked;
        }

        private void dgDziennik_Resize(object sender, EventArgs e)
        {
            // Row heights depend on the grid width because of word wrap.
            this.dgDziennik.AutoSizeRows();
        }

        private void btnZamknij_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void dgDziennik_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Only right clicks on data cells open the menu; header and fixed cells are
                // ignored.
                C1.Win.C1FlexGrid.HitTestInfo hit = this.dgDziennik.HitTest();
                if (hit.Type == C1.Win.C1FlexGrid.HitTestTypeEnum.Cell && hit.Column >= this.dgDziennik.Cols.Fixed && hit.Row >= this.dgDziennik.Rows.Fixed)
                {
                    // A click outside the current selection moves the cursor to the clicked cell
                    // so the copy targets it. A click inside the selection keeps a multi-row
                    // selection intact.
                    if (hit.Row < this.dgDziennik.Selection.TopRow || hit.Row > this.dgDziennik.Selection.BottomRow)
                    {
                        this.dgDziennik.Row = hit.Row;
                        this.dgDziennik.Col = hit.Column;
                    }
                    this.cmnuGrid.Show(Cursor.Position);
                }
            }
        }

        private void mitEskportujWszystkie_Click(object sender, EventArgs e)
        {
            this.EksportujWszystkie();
        }

        private void mitEksportujZaznaczone_Click(object sender, EventArgs e)
        {
            this.EksportujZaznaczone();
        }

        private void mitKopiujWszystkie_Click(object sender, EventArgs e)
        {
            this.KopiujWszystkie();
        }

        private void mitKopiujZaznaczone_Click(object sender, EventArgs e)
        {
            this.KopiujZaznaczone();
        }

        private void kopiujToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.KopiujZaznaczone();
        }
    }
}
