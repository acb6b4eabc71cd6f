/*
 * A list of upgrades that adds lookup by equipment name and a filtered view of the applied ones.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class UpgradeCollection : List<Upgrade>
    {
        /// <summary>
        /// Returns the first upgrade whose Equipment name matches exactly. Upgrades without
        /// Equipment are skipped, and null is returned when none match.
        /// </summary>
        public Upgrade this[string name]
        {
            get
            {
                foreach (var upgrade in this)
                {
                    if (upgrade.Equipment != null && upgrade.Equipment.Name == name)
                    {
                        return upgrade;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Each read builds a new collection, so adding to it leaves this list unchanged, though
        /// the Upgrade objects are shared.
        /// </summary>
        public UpgradeCollection AppliedUpgrades
        {
            get
            {
                var appliedUpgrades = new UpgradeCollection();
                foreach (var upgrade in this)
                {
                    if (upgrade.Applied)
                    {
                        appliedUpgrades.Add(upgrade);
                    }
                }

                return appliedUpgrades;
            }
        }
    }
}
