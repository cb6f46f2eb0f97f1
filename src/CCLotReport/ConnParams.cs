namespace CCLotReport {
    /// <summary>
    /// The database settings that frmMain reads from the registry.
    /// </summary>
    public class ConnParams {
        public string DSNName = string.Empty;
        public string Host = string.Empty;
        public string DataBase = string.Empty;
        public string User = string.Empty;
        public string Pass = string.Empty;
        public string Driver = string.Empty;
        public string Options = string.Empty;
    }
}
