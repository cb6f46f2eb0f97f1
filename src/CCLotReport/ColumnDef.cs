namespace CCLotReport {
    public enum DataType { Fixed, Int, String, Date }

    /// <summary>
    /// One column of the card export: see frmMain.columnList.
    /// </summary>
    public class ColumnDef {
        public string Name { get; set; }
        public string Title { get; set; }
        public DataType DType { get; set; }
    }
}
