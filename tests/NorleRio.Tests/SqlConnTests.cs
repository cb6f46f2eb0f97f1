/*
 * Covers SqlConn and SqlStmt against a live database: typed fetches over a multi-row query, a
 * connect failure reported through LastError, transaction visibility across two connections and a
 * commit the database refuses, and connection strings built from or named in the test host's
 * config file. ChangeConfig edits that file on disk, and each test that uses it undoes its edit in
 * a finally block.
 */
using System;
using System.Configuration;
using NorleRio;
using Xunit;

namespace NorleRio.Tests
{
    public class SqlConnTests
    {
        [Fact]
        public void QueryReadsEachRowWithTypedFetches()
        {
            SqlConn conn = TestDb.Connect();
            SqlStmt stmt = new SqlStmt(conn);
            // The big column exceeds the Int32 range, so lfetch is needed for it; the at column
            // moves forward one day per row.
            bool hasData = stmt.DoSQL("SELECT n, 'row ' || n AS name, n * 10000000000 AS big, timestamp '2026-03-01 08:30:00' + n * interval '1 day' AS at FROM generate_series(1, 3) n ORDER BY n");
            int rows = 0;
            // DoSQL has already read the first row, so the loop tests first and calls dbSkip after
            // each row's checks.
            while (hasData)
            {
                rows++;
                Assert.Equal(rows, stmt.ifetch("n"));
                Assert.Equal("row " + rows, stmt.fetch("name"));
                Assert.Equal(rows * 10000000000L, stmt.lfetch("big"));
                Assert.Equal(new DateTime(2026, 3, 1 + rows, 8, 30, 0), stmt.dtfetch("at"));
                hasData = stmt.dbSkip();
            }
            Assert.Equal(3, rows);
            stmt.Close();
            // Close disposes the command and sets the reader to null.
            Assert.Null(stmt.Reader);
            conn.Close();
            Assert.False(conn.Connected());
        }

        [Fact]
        public void BadConnectionStringLeavesLastError()
        {
            // Putting Port=1 first makes the connection fail; dbConnect returns false with a
            // message in LastError instead of throwing.
            SqlConn conn = new SqlConn(TestDb.ConnectionString.Replace("Server=", "Port=1;Server="));
            Assert.False(conn.dbConnect());
            Assert.NotEqual(string.Empty, conn.LastError);
        }

        [Fact]
        public void RowsWrittenInTransactionAreCommittedAtEnd()
        {
            SqlConn conn = TestDb.Connect();
            // A second connection shows what other sessions can see while the first holds an open
            // transaction.
            SqlConn other = TestDb.Connect();
            TestDb.Exec(conn, "CREATE TABLE IF NOT EXISTS nr_trans (id integer)");
            TestDb.Exec(conn, "DELETE FROM nr_trans");
            conn.StartTransaction();
            Assert.True(conn.InTransaction());
            // These inserts join the open transaction, because each command is created with
            // conn.GetTransaction().
            TestDb.Exec(conn, "INSERT INTO nr_trans VALUES (?), (?)", 1, 2);
            SqlStmt stmt = new SqlStmt(conn);
            Assert.True(stmt.DoSQL("SELECT count(*) AS n FROM nr_trans"));
            Assert.Equal(2, stmt.ifetch("n"));
            SqlStmt otherStmt = new SqlStmt(other);
            otherStmt.DoSQL("SELECT count(*) AS n FROM nr_trans");
            // The same connection counts its uncommitted rows, but the other connection still sees
            // 0 until EndTransaction commits.
            Assert.Equal(0, otherStmt.ifetch("n"));
            Assert.True(conn.EndTransaction());
            Assert.False(conn.InTransaction());
            otherStmt.DoSQL("SELECT count(*) AS n FROM nr_trans");
            Assert.Equal(2, otherStmt.ifetch("n"));
            // A commit that the database refuses is reported, and the connection is free again.
            TestDb.Exec(conn, "DROP TABLE IF EXISTS nr_defer");
            // A deferred unique constraint checks duplicates only at commit, so the duplicate
            // insert succeeds and EndTransaction is the step that fails.
            TestDb.Exec(conn, "CREATE TABLE nr_defer (id integer UNIQUE DEFERRABLE INITIALLY DEFERRED)");
            conn.StartTransaction();
            TestDb.Exec(conn, "INSERT INTO nr_defer VALUES (?), (?)", 1, 1);
            Assert.False(conn.EndTransaction());
            Assert.Contains("nr_defer_id_key", conn.LastError);
            Assert.False(conn.InTransaction());
            // This insert succeeds outside any transaction, which shows the failed commit left the
            // connection usable.
            TestDb.Exec(conn, "INSERT INTO nr_defer VALUES (?)", 2);
            conn.Close();
            other.Close();
        }

        static void ChangeConfig(Action<Configuration> change)
        {
            // Edits the test host's own config file, then refreshes both sections so
            // ConfigurationManager reads the new values.
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            change(cfg);
            cfg.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
            ConfigurationManager.RefreshSection("connectionStrings");
        }

        [Fact]
        public void BuildConnStrAppendsCredentialsFromSettings()
        {
            // With no credential settings present, the input is only trimmed.
            Assert.Equal("Driver=x", SqlConn.buildConnStr(" Driver=x "));
            ChangeConfig(c => {
                // A template with empty values, which buildConnStr fills from the user setting and
                // the decrypted password setting.
                c.AppSettings.Settings.Add(SqlConn.USER_PASS_APP_KEY, "User ID=;Password=");
                c.AppSettings.Settings.Add(SqlConn.USER_APP_KEY, "ann");
                c.AppSettings.Settings.Add(SqlConn.PASS_APP_KEY, myEncoder.Encrypt("s3cret"));
            });
            try
            {
                Assert.Equal("Driver=x;User ID=ann;Password=s3cret", SqlConn.buildConnStr(" Driver=x "));
                // A trailing semicolon on the input is not doubled.
                Assert.Equal("Driver=x;User ID=ann;Password=s3cret", SqlConn.buildConnStr("Driver=x;"));
            }
            finally
            {
                ChangeConfig(c => {
                    c.AppSettings.Settings.Remove(SqlConn.USER_PASS_APP_KEY);
                    c.AppSettings.Settings.Remove(SqlConn.USER_APP_KEY);
                    c.AppSettings.Settings.Remove(SqlConn.PASS_APP_KEY);
                });
            }
        }

        [Fact]
        public void ConfigStrNamingAConnectionConnects()
        {
            ChangeConfig(c => c.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings("lotdb", TestDb.ConnectionString)));
            try
            {
                // A name listed in connectionStrings is used in place of a literal string; a name
                // that is not listed makes dbConnect fail with a message.
                SqlConn conn = new SqlConn("lotdb");
                Assert.True(conn.dbConnect(), conn.LastError);
                conn.Close();
                SqlConn missing = new SqlConn("nosuchdb");
                Assert.False(missing.dbConnect());
                Assert.NotEqual(string.Empty, missing.LastError);
            }
            finally
            {
                ChangeConfig(c => c.ConnectionStrings.ConnectionStrings.Remove("lotdb"));
            }
        }
    }
}
