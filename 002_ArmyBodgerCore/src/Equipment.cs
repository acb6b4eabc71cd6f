namespace ArmyBodger.Core
{
    /// <summary>
    /// One item from an equipment file; the parser fills its bonuses.
    /// </summary>
    public class Equipment
    {
        public Equipment()
        {
            Bonuses = new BonusCollection();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public BonusCollection Bonuses { get; set; }
    }
}
