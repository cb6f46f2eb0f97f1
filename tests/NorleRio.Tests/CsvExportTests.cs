/*
 * Checks CsvExport's column order, quoting of special fields, handling of null and unset fields,
 * and the optional header and sep= lines, by comparing the exact file text.
 */
using System.IO;
using NorleRio;
using Xunit;

namespace NorleRio.Tests
{
    public class CsvExportTests
    {
        [Fact]
        public void RowsKeepKeyOrderAndQuoteSpecialFields()
        {
            string path = Path.GetTempFileName();
            CsvExport cl = new CsvExport(",", false);
            cl.AddRow();
            cl["a"] = "A";
            cl["b"] = "B";
            cl.AddRow();
            cl["b"] = 12L;
            cl["c"] = "x,\"y\"\nz";
            cl.AddRow();
            cl["a"] = null;
            cl.ExportToFile(path, false);
            // Columns stay a, b, c by first use; an unset field and a null field both become
            // empty, and the field holding a comma, quotes and a newline is wrapped in quotes with
            // each inner quote doubled.
            Assert.Equal("A,B,\r\n,12,\"x,\"\"y\"\"\nz\"\r\n,,\r\n", File.ReadAllText(path));
            cl.ExportToFile(path, true);
            Assert.StartsWith("a,b,c\r\nA,B,\r\n", File.ReadAllText(path));
            CsvExport semi = new CsvExport(";", true);
            semi.AddRow();
            semi["a"] = "x;y";
            semi.ExportToFile(path, false);
            // With ";" as separator, the comma is no longer special, and a field containing ";" is
            // the one that gets quoted.
            Assert.Equal("sep=;\r\n\"x;y\"\r\n", File.ReadAllText(path));
            File.Delete(path);
        }
    }
}
