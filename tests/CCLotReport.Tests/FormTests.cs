/*
 * Drives the main window from start to finish against a live ODBC database. The constructor
 * rewrites the registry settings, empties the tables the window reads and inserts three lots. Each
 * test shows the form, sets its pickers and lot combo, clicks a button, then checks the CSV file
 * written or the captions of any message boxes. WithDialogs runs each action while a timer answers
 * the dialogs the window opens and records the message boxes in boxes, which the asserts read
 * afterwards. Test parallelization is switched off for the assembly because all tests share the
 * registry key and the database tables.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CCLotReport;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CCLotReport.Tests
{
    /// <summary>
    /// The window's jobs, with the registry settings written by the stand-in and rows that each
    /// test writes into the database that stubs/db.sh sets up.
    /// </summary>
    public class FormTests : IDisposable
    {
        /// <summary>
        /// A fresh folder for each test instance, so report files never clash between tests;
        /// Dispose deletes it with everything inside.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "lotreport-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captions of the message boxes that WithDialogs answered, in the order they appeared;
        /// tests either compare it with the expected captions or require it to be empty.
        /// </summary>
        readonly List<string> boxes = new List<string>();
        frmMain form;

        public FormTests()
        {
            Directory.CreateDirectory(dir);
            // Writes the correct password again for every test, because
            // WrongStoredPasswordShowsConnectionError leaves a wrong one in the registry.
            StoredSettings.Write(StoredSettings.Pass);
            // Clears every table the window reads, so each test sees only the rows it inserts
            // itself.
            Exec("DELETE FROM lotaccum; DELETE FROM lot; DELETE FROM card; DELETE FROM card_type; DELETE FROM card_pool");
            // Inserted in id order North, Airport, Mall; Mall alone is in rate group 1.
            Exec("INSERT INTO lot (id, name, rate_group_id) VALUES (?, ?, 0), (?, ?, 0), (?, ?, 1)", 1, "North", 2, "Airport", 3, "Mall");
        }

        public void Dispose()
        {
            if (form != null) form.Dispose();
            Directory.Delete(dir, true);
        }

        static void Exec(string sql, params object[] args)
        {
            // Builds its own connection from the values StoredSettings writes, so test rows land
            // in the database the window reads; the doubled braces are string.Format escapes for
            // the literal braces around the driver name.
            string cs = string.Format("Driver={{PostgreSQL Unicode}};Server={0};Database={1};UID={2};PWD={3}",
                StoredSettings.Host, StoredSettings.Database, StoredSettings.User, StoredSettings.Pass);
            using (OdbcConnection conn = new OdbcConnection(cs))
            using (OdbcCommand cmd = new OdbcCommand(sql, conn))
            {
                conn.Open();
                // ODBC parameters are positional: each ? takes the next added value, so the names
                // p0, p1 and so on only have to differ.
                foreach (object a in args)
                    cmd.Parameters.AddWithValue("p" + cmd.Parameters.Count, a);
                cmd.ExecuteNonQuery();
            }
        }

        T Find<T>(string name) where T : Control
        {
            // Searches nested containers as well; if no control has the name, indexing the empty
            // result throws.
            return (T)form.Controls.Find(name, true)[0];
        }

        static IEnumerable<Control> All(Control c)
        {
            // Flattens the control tree depth first: each child, then all of its descendants.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>
        /// Runs the action while a timer answers the dialogs it opens: the Save dialog gets the
        /// file name, and each message box is noted by its caption and answered OK or Yes.
        /// </summary>
        void WithDialogs(Action act, string saveAs = null)
        {
            HashSet<Form> seen = new HashSet<Form>();
            // A Windows Forms timer ticks through the message loop, so it also fires while a modal
            // dialog opened by act is pumping messages, not only after act returns.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate {
                // The list is copied because clicking a button closes a dialog, which would change
                // OpenForms during enumeration.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // A dialog is answered on the tick after it shows, once it has set itself up.
                    if (f == form || !f.Visible || seen.Add(f)) continue;
                    List<Control> controls = All(f).ToList();
                    // A Save dialog is recognised by its Save button; the path goes into its
                    // editable combo, the file-name box, and not into the drop-down-list type
                    // filter.
                    if (controls.Any(b => b is Button && b.Text == "Save"))
                        controls.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = saveAs;
                    else
                        boxes.Add(f.Text);
                    // A dialog that offers none of Save, OK or Yes makes First throw inside the
                    // tick handler.
                    controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "OK" || b.Text == "Yes").PerformClick();
                }
            };
            timer.Start();
            try
            {
                act();
                // Lets queued messages, including a pending tick, run once more before the timer
                // is disposed.
                Application.DoEvents();
            }
            finally
            {
                // Disposing the timer in finally stops it even when act throws, so no later test
                // is answered by this handler.
                timer.Dispose();
            }
        }

        void Start()
        {
            form = new frmMain();
            // The form is shown inside WithDialogs because loading can raise a connection error
            // box, as the wrong-password test expects.
            WithDialogs(form.Show);
        }

        string[] Export(string button, string lot)
        {
            // Five North rows (lot 1) at 07:59:59 and 08:00:00 on 1 March, 12:00 on 2 March, and
            // 17:30:00 and 17:30:01 on 3 March, plus one Airport row. With a range of 1 March
            // 08:00 to 3 March 17:30, the expected output keeps 08:00:00 and 17:30:00 but drops
            // the rows one second outside, so both bounds count as inside.
            Exec("INSERT INTO lotaccum (lot_id, rep_time, lot_count) VALUES (?, ?, 4), (?, ?, 5), (?, ?, 6), (?, ?, 7), (?, ?, 8), (?, ?, 9)",
                1, new DateTime(2026, 3, 1, 7, 59, 59), 1, new DateTime(2026, 3, 1, 8, 0, 0), 1, new DateTime(2026, 3, 2, 12, 0, 0),
                1, new DateTime(2026, 3, 3, 17, 30, 0), 1, new DateTime(2026, 3, 3, 17, 30, 1), 2, new DateTime(2026, 3, 2, 9, 15, 0));
            Start();
            // The 23:00 here is not used as the start: the 08:00 row on 1 March is expected in the
            // output, so only this picker's date is combined with the time from dtpSTime.
            Find<DateTimePicker>("dtpSDate").Value = new DateTime(2026, 3, 1, 23, 0, 0);
            // The date on the time pickers does not matter; only their time of day is used.
            Find<DateTimePicker>("dtpSTime").Value = new DateTime(2020, 1, 1, 8, 0, 0);
            Find<DateTimePicker>("dtpEDate").Value = new DateTime(2026, 3, 3);
            Find<DateTimePicker>("dtpETime").Value = new DateTime(2020, 1, 1, 17, 30, 0);
            ComboBox cmb = Find<ComboBox>("cmbLot");
            // Selects the item by its display text; FindStringExact returns -1 when nothing
            // matches, which clears the selection.
            cmb.SelectedIndex = cmb.FindStringExact(lot);
            string path = Path.Combine(dir, "report.csv");
            WithDialogs(Find<Button>(button).PerformClick, path);
            // On failure the message lists the captions of the boxes shown, which usually say why
            // no file was written.
            Assert.True(File.Exists(path), string.Join("; ", boxes));
            return File.ReadAllLines(path);
        }

        [Fact]
        public void StartListsAllLotsThenLotsByName()
        {
            Start();
            Assert.Empty(boxes);
            // The all-lots entry comes first, then the lots sorted by name and not by id (North
            // has id 1).
            Assert.Equal(new[] { "< All Lots >", "Airport", "Mall", "North" }, Find<ComboBox>("cmbLot").Items.Cast<RLot>().Select(l => l.Name));
        }

        [Fact]
        public void WrongStoredPasswordShowsConnectionError()
        {
            // The extra character makes the stored password wrong; the next test's constructor
            // writes the correct one back.
            StoredSettings.Write(StoredSettings.Pass + "x");
            Start();
            // Exactly one box appears, with this caption, and the lot combo stays empty.
            Assert.Equal(new[] { "ODBC Connection Error" }, boxes);
            Assert.Empty(Find<ComboBox>("cmbLot").Items);
        }

        [Fact]
        public void ExportReportWritesTheLotsRowsWithinBothBounds()
        {
            // Dates are written as yyyy-MM-dd HH:mm:ss; the 07:59:59 and 17:30:01 rows fall
            // outside the range and are left out.
            Assert.Equal(new[] { "Lot,Date,Count", "North,2026-03-01 08:00:00,5", "North,2026-03-02 12:00:00,6", "North,2026-03-03 17:30:00,7" },
                Export("btnExport", "North"));
            Assert.Empty(boxes);
        }

        [Fact]
        public void ExportReportForAllLotsWritesEveryLot()
        {
            // Rows are grouped by lot: North (id 1) comes before Airport (id 2), so the order
            // follows neither the lot names nor the times.
            Assert.Equal(new[] { "Lot,Date,Count", "North,2026-03-01 08:00:00,5", "North,2026-03-02 12:00:00,6", "North,2026-03-03 17:30:00,7", "Airport,2026-03-02 09:15:00,9" },
                Export("btnExport", "< All Lots >"));
        }

        [Fact]
        public void ExportAndOpenWritesTheReport()
        {
            // Under Mono 6.8 Process.Start then fails on the document and a message box says so.
            Assert.Equal(new[] { "Lot,Date,Count", "Airport,2026-03-02 09:15:00,9" }, Export("btnReport", "Airport"));
        }

        [Fact]
        public void ExportCardsWritesARowPerCardWithItsNames()
        {
            // The first card fills every column, with a debit beyond the Int32 range and a company
            // name containing a comma; the second card sets only its number, type, group and last
            // name.
            Exec("INSERT INTO card_type (id, name) VALUES (?, ?)", 7, "Monthly");
            Exec("INSERT INTO card_pool (id, name) VALUES (?, ?)", 3, "Staff");
            Exec("INSERT INTO card (number, type_id, group_id, descr, start_dt, exp_iry, debit_left, last_name, first_name, str_eet, ci_ty, post_code, phone_res, phone_bus, license_1, license_2, company_name, misc_1, misc_2, misc_3, misc_4) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                2002L, 7, 3, "Day pass", new DateTime(2026, 1, 2, 3, 4, 5), new DateTime(2027, 1, 2, 0, 0, 0), 3000000000L, "Lee", "Ann", "1 Main St", "Leeds",
                "LS1", "555-1", "555-2", "AB1", "CD2", "Smith, Jones", "m1", "m2", "m3", "m4");
            Exec("INSERT INTO card (number, type_id, group_id, last_name) VALUES (?, ?, ?, ?)", 1001L, 7, 3, "Ng");
            Start();
            string path = Path.Combine(dir, "card.csv");
            WithDialogs(Find<Button>("btnExportCards").PerformClick, path);
            string[] lines = File.ReadAllLines(path);
            // A header and one line per card; card 1001 comes out before 2002 although 2002 was
            // inserted first.
            Assert.Equal(3, lines.Length);
            Assert.Equal("Command,Number,CardTypeName,Description,StartDate,Expiry,AddValue,GroupName,LastName,FirstName,Street,City,Postal,PhoneRes,PhoneBus,License1,License2,Company,Misc1,Misc2,Misc3,Misc4", lines[0]);
            // The card's unset dates come out as DateTime.MinValue and its unset debit as 0, not
            // as empty fields.
            Assert.StartsWith("C,1001,Monthly,,0001-01-01 00:00:00,0001-01-01 00:00:00,0,Staff,Ng,", lines[1]);
            // 3000000000 arrives intact, so the debit is read as a 64-bit value; the company name
            // with the comma is quoted.
            Assert.Equal("C,2002,Monthly,Day pass,2026-01-02 03:04:05,2027-01-02 00:00:00,3000000000,Staff,Lee,Ann,1 Main St,Leeds,LS1,555-1,555-2,AB1,CD2,\"Smith, Jones\",m1,m2,m3,m4", lines[2]);
        }
    }
}
