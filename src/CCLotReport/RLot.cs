namespace CCLotReport {
    /// <summary>
    /// A row of the lot table, as listed in the lot combo.
    /// </summary>
    public class RLot {
        public RLot(int id, string name, int rateGroupId) {
            Id = id;
            Name = name;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }
    }
}
