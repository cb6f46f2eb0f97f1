/*
 * Lists parking-lot counts and card records from an ODBC database and writes them to CSV files
 * from a small form. On load, the form reads connection settings from the 32-bit registry view
 * into connParams, opens a statement and fills the lot combo box. Every later export opens its own
 * statements through GetFBirdStmt using those same settings, so the load step must run first.
 * SaveToCSV writes the count rows for the chosen lot and date-time range. btnExportCards_Click
 * writes every card, with columnList choosing the database column, the fetch method and the header
 * for each CSV column.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;
using NorleRio;
using System.IO;
using Diagnostics = System.Diagnostics;

namespace CCLotReport {
    public partial class frmMain : Form {
        #region Fields
        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that GetParams reads through the 32-bit view.
        /// </summary>
        private const string REG_KEY = @"SOFTWARE\Modern Access Systems\Ease\";
        /// <summary>
        /// Set once in frmMain_Load and read by GetFBirdStmt for every connection, so it must be
        /// filled before any export runs.
        /// </summary>
        private ConnParams connParams = null;
        private List<RLot> lots = null;
        /// <summary>
        /// List order sets the CSV column order. Title is both the header text and the cell key for
        /// each row. Name is the database column to fetch, except for Fixed entries, where Name is
        /// written literally, so every card row gets "C" in the Command column.
        /// </summary>
        private IList<ColumnDef> columnList = new List<ColumnDef> {
            new ColumnDef{ Name = "C", Title = "Command", DType=DataType.Fixed },
            new ColumnDef{ Name = "number", Title = "Number", DType=DataType.Int },
            new ColumnDef{ Name = "type_name", Title = "CardTypeName", DType=DataType.String },
            new ColumnDef{ Name = "descr", Title = "Description", DType=DataType.String },
            new ColumnDef{ Name = "start_dt", Title = "StartDate", DType=DataType.Date },
            new ColumnDef{ Name = "exp_iry", Title = "Expiry", DType=DataType.Date },
            new ColumnDef{ Name = "debit_left", Title = "AddValue", DType=DataType.Int },
            new ColumnDef{ Name = "group_name", Title = "GroupName", DType=DataType.String },
            new ColumnDef{ Name = "last_name", Title = "LastName", DType=DataType.String },
            new ColumnDef{ Name = "first_name", Title = "FirstName", DType=DataType.String },
            new ColumnDef{ Name = "str_eet", Title = "Street", DType=DataType.String },
            new ColumnDef{ Name = "ci_ty", Title = "City", DType=DataType.String },
            new ColumnDef{ Name = "post_code", Title = "Postal", DType=DataType.String },
            new ColumnDef{ Name = "phone_res", Title = "PhoneRes", DType=DataType.String },
            new ColumnDef{ Name = "phone_bus", Title = "PhoneBus", DType=DataType.String },
            new ColumnDef{ Name = "license_1", Title = "License1", DType=DataType.String },
            new ColumnDef{ Name = "license_2", Title = "License2", DType=DataType.String },
            new ColumnDef{ Name = "company_name", Title = "Company", DType=DataType.String },
            new ColumnDef{ Name = "misc_1", Title = "Misc1", DType=DataType.String },
            new ColumnDef{ Name = "misc_2", Title = "Misc2", DType=DataType.String },
            new ColumnDef{ Name = "misc_3", Title = "Misc3", DType=DataType.String },
            new ColumnDef{ Name = "misc_4", Title = "Misc4", DType=DataType.String }
        };
        #endregion

        #region Initialization
        public frmMain() {
            InitializeComponent();
        }

        /// <summary>
        /// Lookup table for DecodeItEx; the result only ever contains characters from this table.
        /// </summary>
        private const string asciimap3 = "#<=XEK9:RY;3VO?5MQ67@AUC01H4>B2DW8FGJT~ISNZPL x+e{kr\\yv^o*mq-/a!u\"c(h&b`dw_f}g$jt|isn)zpl.";

        /// <summary>
        /// Replaces each character with the table character i+1 places before it, wrapping from the
        /// start of the table to its end. For example, a character at table index 5 in position 0
        /// becomes index 4, and one at index 1 in position 2 gives -2, which wraps to the table
        /// length minus 2. A character missing from the table gets IndexOf -1 and still wraps to
        /// some table character rather than failing. A null argument throws, which the try block in
        /// GetParams catches.
        /// </summary>
        private string DecodeItEx(string s) {
            int ix, i, l;
            char c;
            string res = string.Empty;

            l = asciimap3.Length;
            for (i =0; i < s.Length; i++) {
                c = s[i];
                ix = asciimap3.IndexOf(c) - (i+1);
                while (ix < 0) ix += l;
                res += asciimap3[ix];
            }

            return res;
        }            




        /// <summary>
        /// Adds the all-lots entry first, then one RLot per row in name order. Binding DataSource
        /// after the list is complete makes the combo show every lot at once.
        /// </summary>
        private void LoadLots(SqlStmt stmt) {
            try {
                bool hasData = stmt.DoSQL("SELECT * FROM lot ORDER BY Name");
                lots = new List<RLot> ();
                lots.Add (new RLot (0, "< All Lots >", 0));
                // The loop relies on DoSQL and dbSkip returning true while a row is current.
                while (hasData) {
                    lots.Add (new RLot (stmt.ifetch ("id"), stmt.fetch ("name"), stmt.ifetch ("rate_group_id")));
                    hasData = stmt.dbSkip ();
                }
                cmbLot.DataSource = lots;
                cmbLot.DisplayMember = "Name";
            } catch (Exception e) {
                MessageBox.Show (string.Format ("Error Loading Lots: {0}", e.Message));
            }
        }
        #endregion

        #region Registry and SQL connection
        private string GetRegString(string key, string value) {
            string s = string.Empty;

            // try the 32 bit one or the 64 bit one
            try {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey (key))
                    s = (string)rk.GetValue (value);
            } catch { }

            if (s == string.Empty) {
                try {
                    using (RegistryKey rk = RegistryKey.OpenBaseKey (RegistryHive.LocalMachine, RegistryView.Registry64)) {
                        using (RegistryKey rko = (rk != null) ? rk.OpenSubKey (key) : null)
                            s = (string)rko.GetValue (value);
                    }
                } catch { }
            }
            return s;
        }

        /// <summary>
        /// Reads each setting from the 32-bit registry view. If one read throws, the remaining
        /// fields keep their defaults, and the partly filled object is still returned and used.
        /// </summary>
        private ConnParams GetParams() {
            ConnParams cp = new ConnParams ();
            try {
                cp.DSNName = MyRegistry.GetRegistryValue (MyRegistry.RegistryRoot.HKEY_LOCAL_MACHINE, REG_KEY, "DSNName", MyRegistry.SamDesiredFlag.KEY_WOW64_32KEY);
                cp.Host = MyRegistry.GetRegistryValue (MyRegistry.RegistryRoot.HKEY_LOCAL_MACHINE, REG_KEY, "Host", MyRegistry.SamDesiredFlag.KEY_WOW64_32KEY);
                cp.DataBase = MyRegistry.GetRegistryValue (MyRegistry.RegistryRoot.HKEY_LOCAL_MACHINE, REG_KEY, "Database", MyRegistry.SamDesiredFlag.KEY_WOW64_32KEY);
                cp.User = MyRegistry.GetRegistryValue (MyRegistry.RegistryRoot.HKEY_LOCAL_MACHINE, REG_KEY, "User", MyRegistry.SamDesiredFlag.KEY_WOW64_32KEY);
                // The stored password is passed through DecodeItEx before it goes into the
                // connection string.
                cp.Pass = DecodeItEx (MyRegistry.GetRegistryValue (MyRegistry.RegistryRoot.HKEY_LOCAL_MACHINE, REG_KEY, "Pass", MyRegistry.SamDesiredFlag.KEY_WOW64_32KEY));
                cp.Driver = MyRegistry.GetRegistryValue (MyRegistry.RegistryRoot.HKEY_LOCAL_MACHINE, REG_KEY, "ODBCDriver", MyRegistry.SamDesiredFlag.KEY_WOW64_32KEY);
                cp.Options = MyRegistry.GetRegistryValue (MyRegistry.RegistryRoot.HKEY_LOCAL_MACHINE, REG_KEY, "ODBCOptions", MyRegistry.SamDesiredFlag.KEY_WOW64_32KEY);

            } catch (System.Exception e) {
                MessageBox.Show (e.Message);
            }
            return cp;
        }

        /// <summary>
        /// Returns null when the connection reports an error, returns false or throws; every caller
        /// checks for null before using the statement.
        /// </summary>
        private SqlStmt GetFBirdStmt() {
            SqlStmt stmt = null;
            SqlConn conn = new SqlConn();
            try {
                conn.ConnectionData = string.Format("Driver={0};Server={1};UID={2};PWD={3};Database={4}", connParams.Driver, connParams.Host ,connParams.User, connParams.Pass, connParams.DataBase);
                conn.defTimeOut = 0;
                bool rv = conn.dbConnect();
                // LastError is checked before rv, so any error text yields null even when
                // dbConnect returned true.
                if( conn.LastError != string.Empty)
                    MessageBox.Show (string.Format("Error: {0}", conn.LastError), "ODBC Connection Error");
                else if (rv)
                    stmt = new SqlStmt (conn);

            } catch (System.Exception e) {
                MessageBox.Show (string.Format("Connection Exception: {0}", e.Message));
                stmt = null;
            }
            return stmt; 
        }
        #endregion

        #region Form Methods

        /// <summary>
        /// Sets the default range from midnight five days ago to today. The time pickers are
        /// combined with these dates only at export time. GetParams must run before GetFBirdStmt
        /// because the connection string is built from connParams.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e) {
            dtpSDate.Value = DateTime.Now.AddDays (-5.0).Date;
            dtpEDate.Value = DateTime.Now.Date;
            connParams = GetParams ();
            SqlStmt stmt = null;
            try {
                stmt = GetFBirdStmt();
                if (stmt != null) {
                    LoadLots(stmt);
                }
            } catch (Exception exc) {
                MessageBox.Show(exc.Message);
                // A failure while loading lots exits the application instead of leaving an empty
                // form.
                Application.Exit();
            } finally {
                // The statement is closed straight after loading, because the lots are copied into
                // RLot objects; each export opens its own statements.
                if (stmt != null) stmt.Close();
            }
        }

        /// <summary>
        /// Flow: choose a file, confirm any overwrite, query the rows, build the CSV in memory,
        /// write it, and open it when openIt is true.
        /// </summary>
        private void SaveToCSV(bool openIt) {
            saveFileDialog1.FileName = "report.csv";
            if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // Answering No cancels before the database is touched.
            if (File.Exists (saveFileDialog1.FileName))
                if (MessageBox.Show (string.Format ("Are you sure you want to overwrite the existing file {0}?", saveFileDialog1.FileName), "Overwrite File?",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    return;

            try {

                CsvExport cl = new CsvExport (",", false);

                // The first row is the header row. The keys "lot", "date" and "count" identify the
                // columns, and each data row reuses the same keys.
                cl.AddRow ();
                cl["lot"] = "Lot";
                cl["date"] = "Date";
                cl["count"] = "Count";

                // Takes the day from the date picker and the time of day from the time picker; a
                // picked day with 08:30 on the time picker gives that day at 08:30.
                DateTime sDateTime = dtpSDate.Value.Date + dtpSTime.Value.TimeOfDay;
                DateTime eDateTime = dtpEDate.Value.Date + dtpETime.Value.TimeOfDay;

                SqlStmt stmt = GetFBirdStmt();
                SqlStmt stmt1 = GetFBirdStmt();
                try {
                    // Returning here still runs the finally block below.
                    if (stmt == null) return;
                    string query = @"SELECT lot.name, lotaccum.* FROM lotaccum ";
                    // Both range bounds are inclusive. Slot {2} takes the optional lot filter,
                    // which must begin with " and".
                    query += @"left join lot on lotaccum.lot_id = lot.id WHERE rep_time>='{0}' and rep_time<='{1}' {2} order by lot_id, rep_time";

                    int lotId = (cmbLot.SelectedItem as RLot).Id;
                    string s = @" and lot_id = " + lotId.ToString ();

                    // Timestamps are sent in 24-hour yyyy-MM-dd HH:mm:ss form. A lot Id of 7
                    // appends " and lot_id = 7", while Id 0 appends nothing and so covers every
                    // lot.
                    bool hasData = stmt.DoSQLFormat (query, sDateTime.ToString ("yyyy-MM-dd HH:mm:ss"), eDateTime.ToString ("yyyy-MM-dd HH:mm:ss"), (lotId > 0) ? s : string.Empty);

                    while (hasData) {
                        cl.AddRow ();
                        cl["lot"] = stmt.fetch ("name");
                        cl["date"] = stmt.dtfetch ("rep_time").ToString ("yyyy-MM-dd HH:mm:ss");
                        cl["count"] = stmt.ifetch ("lot_count");
                        hasData = stmt.dbSkip ();
                    }
                    // Nothing is written until all rows are fetched, so a failure inside the loop
                    // leaves no file.
                    cl.ExportToFile (saveFileDialog1.FileName, false);
                    // Opens the CSV with whatever program the shell associates with the file type.
                    if (openIt) Diagnostics.Process.Start (saveFileDialog1.FileName);
                } catch (Exception exc) {
                    MessageBox.Show (string.Format ("Export Excp: {0}", exc.Message));
                } finally {
                    if (stmt != null) stmt.Close ();
                    if (stmt1 != null) stmt1.Close ();
                }
            } catch (Exception exc) {
                MessageBox.Show (string.Format ("Exception trying to save CSV file: {0}", exc.Message));
            }
        }

        private void btnReport_Click(object sender, EventArgs e) {
            SaveToCSV (true);
        }

        private void btnExport_Click(object sender, EventArgs e) {
            SaveToCSV (false);
        }

        /// <summary>
        /// Exports every card regardless of the date pickers or the lot selection, reusing the save
        /// dialog with card.csv as the suggested name.
        /// </summary>
        private void btnExportCards_Click(object sender, EventArgs e) {
            saveFileDialog1.FileName = "card.csv";
            if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            try {
                CsvExport cl = new CsvExport (",", false);

                cl.AddRow();

                // The header row uses each column's Title as both its key and its text.
                foreach (ColumnDef dc in columnList)
                    cl[dc.Title] = dc.Title;

                SqlStmt stmt = GetFBirdStmt();
                SqlStmt stmt1 = GetFBirdStmt();
                try {
                    if (stmt == null) return;
                    string query = @"SELECT card.*, card_type.name As type_name, card_pool.name As group_name ";
                    query += @"FROM card LEFT JOIN card_type ON card_type.id = card.type_id LEFT JOIN card_pool ON card_pool.id = card.group_id ";
                    query += @"ORDER BY card.number";

                    // Cards come back sorted by number; the left joins keep cards that have no
                    // matching type or group.
                    bool hasData = stmt.DoSQL (query);

                    while (hasData) {
                        cl.AddRow ();

                        foreach (ColumnDef dc in columnList)
                            switch (dc.DType) {
                                case DataType.Int:
                                    cl[dc.Title] = stmt.lfetch (dc.Name);
                                    break;
                                case DataType.String:
                                    cl[dc.Title] = stmt.fetch (dc.Name);
                                    break;
                                case DataType.Date:
                                    cl[dc.Title] = stmt.dtfetch (dc.Name).ToString ("yyyy-MM-dd HH:mm:ss");
                                    break;
                                case DataType.Fixed:
                                    cl[dc.Title] = dc.Name;
                                    break;
                                default:
                                    break;
                            }

                        hasData = stmt.dbSkip ();
                    }
                    // As in SaveToCSV, the file is written only after the last row has been read.
                    cl.ExportToFile (saveFileDialog1.FileName, false);
                } catch (Exception exc) {
                    MessageBox.Show (string.Format ("Export Excp: {0}", exc.Message));
                } finally {
                    if (stmt != null) stmt.Close();
                    if (stmt1 != null) stmt1.Close();
                }

            } catch (Exception exc) {
                MessageBox.Show (string.Format ("Exception trying to save CSV file: {0}", exc.Message));
            }
        }
        #endregion
    }
}
