/*
 * Tests the schema look-ups of SqlConn against a table that the constructor rebuilds before each
 * test: a primary key, two indexes on the same two columns in opposite order, a three-column index
 * and a view. The tests check table and view listing by owner, index listing and existence checks,
 * checkIndex's choice and score, and the column lists from GetSchema, GetSchemasa, TableLayout and
 * FieldList.
 */
using System;
using System.Linq;
using NorleRio;
using Xunit;

namespace NorleRio.Tests
{
    /// <summary>
    /// The schema look-ups, on net10.0 (Mono's ODBC GetSchema is broken).
    /// </summary>
    public class SchemaTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own connection and a
        /// freshly built table.
        /// </summary>
        readonly SqlConn conn = TestDb.Connect();

        public SchemaTests()
        {
            // CASCADE also drops the view that depends on the table, so CREATE VIEW below succeeds
            // again.
            TestDb.Exec(conn, "DROP TABLE IF EXISTS nr_idx CASCADE");
            TestDb.Exec(conn, "CREATE TABLE nr_idx (id integer PRIMARY KEY, c integer, a integer, b varchar(10))");
            TestDb.Exec(conn, "CREATE INDEX ix_ab ON nr_idx (a, b)");
            TestDb.Exec(conn, "CREATE INDEX ix_ba ON nr_idx (b, a)");
            TestDb.Exec(conn, "CREATE INDEX ix_cb_id ON nr_idx (c, b, id)");
            TestDb.Exec(conn, "CREATE VIEW nr_idx_v AS SELECT a FROM nr_idx");
        }

        public void Dispose()
        {
            conn.Close();
        }

        [Fact]
        public void GetTableNamesListsTablesViewsAndOwners()
        {
            string[] tables = conn.GetTableNames();
            Assert.Contains("nr_idx", tables);
            // By default only tables are listed; passing true lists views instead, so of the names
            // starting with nr_idx only the view is returned.
            Assert.DoesNotContain("nr_idx_v", tables);
            Assert.Equal(new[] { "nr_idx_v" }, conn.GetTableNames(true).Where(t => t.StartsWith("nr_idx")));
            Assert.Contains("nr_idx", conn.GetTableNames("public"));
            Assert.DoesNotContain("pg_class", conn.GetTableNames("public"));
            // An owner that matches nothing does not narrow the list; system tables such as
            // pg_class still appear.
            Assert.Contains("pg_class", conn.GetTableNames("no_such_owner"));
            // With the third argument true, each name carries its owner prefix.
            Assert.Contains("public.nr_idx", conn.GetTableNames(false, string.Empty, true));
            // The name is matched without regard to case.
            Assert.True(conn.tableExists("NR_IDX"));
            Assert.False(conn.tableExists("nr_none"));
        }

        [Fact]
        public void GetIndexNamesListsEachIndexOnce()
        {
            // Each index appears once, even those spanning two or three columns, and the primary
            // key's index is included.
            Assert.Equal(new[] { "ix_ab", "ix_ba", "ix_cb_id", "nr_idx_pkey" }, conn.GetIndexNames("nr_idx").OrderBy(n => n));
            Assert.True(conn.indexExists("nr_idx", "IX_AB"));
            Assert.False(conn.indexExists("nr_idx", "ix_none"));
        }

        [Fact]
        public void CheckIndexScoresEachIndex()
        {
            int score;
            Assert.Equal("ix_ab", conn.checkIndex("nr_idx", new[] { "A", "B" }, out score));
            // Score 1: an index with exactly these columns in this order; the column names match
            // without regard to case.
            Assert.Equal(1, score);
            Assert.Equal("ix_ab", conn.checkIndex("nr_idx", new[] { "b", "a" }, out score, "ix_ba"));
            // The last argument names an index to pass over, also matched without regard to case;
            // an index with the same columns in the other order scores 3.
            Assert.Equal(3, score);
            Assert.Equal("ix_ba", conn.checkIndex("nr_idx", new[] { "a", "b" }, out score, "IX_AB"));
            Assert.Equal(3, score);
            Assert.Equal("ix_cb_id", conn.checkIndex("nr_idx", new[] { "c", "b" }, out score));
            // Score 2: an index that starts with the columns in order and has more after them.
            Assert.Equal(2, score);
            Assert.Equal(string.Empty, conn.checkIndex("nr_idx", new[] { "c" }, out score));
            // No index qualifies for c alone, although ix_cb_id starts with c: the result is the
            // empty string with score 0.
            Assert.Equal(0, score);
        }

        [Fact]
        public void GetSchemaGivesColumnsInOrderAndIndexColumns()
        {
            // An owner-qualified name is accepted, and rows come back in column order.
            Assert.Equal(new[] { "id", "c", "a", "b" }, conn.GetSchema("public.nr_idx").Rows.Cast<System.Data.DataRow>().Select(r => r.fetch("COLUMN_NAME")));
            string[][] cols = conn.GetSchemasa("nr_idx");
            // A header row of field names, then one row for each of the four columns, so c is in
            // row 2.
            Assert.Equal(5, cols.Length);
            Assert.Equal("c", cols[2][Array.IndexOf(cols[0], "COLUMN_NAME")]);
            string[][] idx = conn.GetSchemasa("nr_idx", true);
            int name = Array.IndexOf(idx[0], "INDEX_NAME"), col = Array.IndexOf(idx[0], "COLUMN_NAME");
            // With true, one row is returned for each indexed column, in the index's own column
            // order.
            Assert.Equal(new[] { "ix_cb_id|c", "ix_cb_id|b", "ix_cb_id|id" }, idx.Skip(1).Where(r => r[name] == "ix_cb_id").Select(r => r[name] + "|" + r[col]));
            // An unknown table gives an empty table and does not throw.
            Assert.Equal(0, conn.GetSchema("nr_none").Rows.Count);
        }

        [Fact]
        public void TableLayoutFieldListAndFieldExistReadTheColumns()
        {
            Assert.Equal(new[] { "id", "c", "a", "b" }, conn.TableLayout("nr_idx").Keys);
            // The two integer columns map to equal values and the varchar column to a different
            // one, so each value reflects the column's type.
            Assert.Equal(conn.TableLayout("nr_idx")["id"], conn.TableLayout("nr_idx")["c"]);
            Assert.NotEqual(conn.TableLayout("nr_idx")["id"], conn.TableLayout("nr_idx")["b"]);
            Assert.Equal(new[] { "id", "c", "a", "b" }, conn.FieldList("nr_idx"));
            // The field name is matched without regard to case.
            Assert.True(conn.FieldExist("nr_idx", "B"));
            Assert.False(conn.FieldExist("nr_idx", "d"));
        }

        [Fact]
        public void GetOwnerAndFixUpTable()
        {
            Assert.Equal("public", conn.GetOwner("nr_idx"));
            Assert.Equal(string.Empty, conn.GetOwner("nr_none"));
            // The owner prefix and the square brackets are removed.
            Assert.Equal("Orders", conn.FixUpTable("dbo.[Orders]"));
            // A name that starts with a dot comes back unchanged.
            Assert.Equal(".t", conn.FixUpTable(".t"));
        }
    }
}
