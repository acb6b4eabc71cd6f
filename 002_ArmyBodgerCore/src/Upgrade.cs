/*
 * Describes an upgrade by its name, equipment, cost, event string and applied and default flags.
 * Copy gives a separate instance whose fields can change without touching the source.
 */
namespace ArmyBodger.Core
{
    public class Upgrade
    {
        public string Name { get; set; }
        public Equipment Equipment { get; set; }
        public bool CostIsUnitWide { get; set; }
        public int Cost { get; set; }
        public string OnUpgradeEvent { get; set; }
        public bool Applied { get; set; }
        public bool Default { get; set; }

        public Upgrade Copy()
        {
            return Copy(this);
        }
        public static Upgrade Copy(Upgrade source)
        {
            var upgrade = new Upgrade();
            upgrade.Name = source.Name;
            // Equipment is assigned as-is rather than cloned.
            upgrade.Equipment = source.Equipment;
            upgrade.CostIsUnitWide = source.CostIsUnitWide;
            upgrade.Cost = source.Cost;
            upgrade.OnUpgradeEvent = source.OnUpgradeEvent;
            upgrade.Applied = source.Applied;
            upgrade.Default = source.Default;
            return upgrade;
        }

        public override string ToString()
        {
            // Shows the equipment name, a pipe and the Applied flag, such as "Sword| True".
            // Without equipment it is an empty string.
            if(Equipment != null) return Equipment.Name + "| " + Applied;
            return "";
        }
    }
}
