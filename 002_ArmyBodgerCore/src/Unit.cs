/*
 * Models one unit choice within an entry: its base cost, equipment options, limits and per-upgrade
 * archetype option sets. Cost adds the unit's equipped or replaced options to its base cost. When
 * the unit is tied to an entry, Cost also adds the options of each archetype whose key equals the
 * name of an applied upgrade in that entry. IsAddPermitted and IsRemovePermitted check Maximum and
 * Minimum against the same-named units in an entry. Copy gives each copy its own equipment options
 * but shares the Archetypes dictionary, and Copy(entry) ties the copy to the entry whose upgrades
 * Cost reads.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class Unit 
    {
        public Unit()
        {
            // Minimum, Maximum and InitialQuantity all start at 0, so a unit built here refuses
            // every add until Maximum is set.
            Entry = null;
            Equipment = new EquipmentOptionCollection();
            Archetypes = new Dictionary<string, EquipmentOptionCollection>();
            Minimum = 0;
            Maximum = 0;
            InitialQuantity = 0;
            IsPrimary = false;
        }

        public Entry Entry { get; set; }

        public string Name { get; set; }

        public BaseUnit BaseUnit { get; set; }

        public int BaseCost { get; set; }

        public EquipmentOptionCollection Equipment { get; set; }

        public Dictionary<string, EquipmentOptionCollection> Archetypes { get; set; }

        public int Minimum { get; set; }

        public int Maximum { get; set; }

        public int InitialQuantity { get; set; }

        public bool IsPrimary { get; set; }

        public string Replaces { get; set; }

        /// <summary>
        /// Example: a BaseCost of 20, an equipped option costing 5 and an option whose replacement
        /// costs 3 give 28; an option that is neither equipped nor replaced adds nothing. An option
        /// that is equipped and also has a replacement counts only its own cost, because Equipped
        /// is checked first. An applied upgrade named X then adds the options in Archetypes["X"] by
        /// the same rule.
        /// </summary>
        public int Cost
        {
            get
            {
                int output = BaseCost;

                // add upgrades equiped
                foreach (EquipmentOption upgrade in Equipment)
                {
                    if (upgrade.Equipped)
                    {
                        output += upgrade.Cost;
                    }
                    else if (upgrade.Replacement != null)
                    {
                        output += upgrade.Replacement.Cost;
                    }
                }

                // add upgrades applied 
                if (this.Entry != null)
                {
                    foreach (Upgrade upgrade in this.Entry.Upgrades)
                    {
                        if (upgrade.Applied)
                        {
                            // Scans every archetype key; because dictionary keys are unique, at
                            // most one set matches each upgrade.
                            foreach (KeyValuePair<string, EquipmentOptionCollection> option in Archetypes)
                            {
                                if (option.Key == upgrade.Name)
                                {
                                    foreach (EquipmentOption armyBookUpgrade in option.Value)
                                    {
                                        if (armyBookUpgrade.Equipped)
                                        {
                                            output += armyBookUpgrade.Cost;
                                        }
                                        else if (armyBookUpgrade.Replacement != null)
                                        {
                                            output += armyBookUpgrade.Replacement.Cost;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                return output;
            }

        }

        public bool IsAddPermitted(Entry entry)
        {
            // Uses >=, so with Maximum 3 and three same-named units already in the entry, adding
            // is refused.
            if (entry.Units.GetUnitsByName(this.Name).Count >= this.Maximum)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Removing is allowed while the count of same-named units in the entry is above Minimum.
        /// </summary>
        public bool IsRemovePermitted(Entry entry)
        {
            // Example: with Minimum 1, two same-named units allow a removal, but one does not.
            if (entry.Units.GetUnitsByName(this.Name).Count > this.Minimum)
            {
                return true;
            }
            return false;
        }

        public Unit Copy(Entry entry)
        {
            // Ties the copy to the given entry; passing null leaves it untied, so Cost skips entry
            // upgrades.
            Unit output = Copy(this);
            output.Entry = entry;
            return output;
        }

        public static Unit Copy(Unit source)
        {
            Unit output = new Unit();

            output.Name = source.Name;

            output.BaseUnit = source.BaseUnit;

            output.BaseCost = source.BaseCost;

            output.Equipment = new EquipmentOptionCollection();
            // Assigned by reference, so every copy shares one Archetypes dictionary and the option
            // objects inside it; equipping an archetype option through one copy changes the Cost
            // of all of them.
            output.Archetypes = source.Archetypes;

            output.Replaces = source.Replaces;

            output.IsPrimary = source.IsPrimary;

            // Each option is copied, so equipping on the copy leaves the source unit untouched.
            foreach (EquipmentOption option in source.Equipment)
            {
                output.Equipment.Add(option.Copy());
            }

            output.Minimum = source.Minimum;
            output.Maximum = source.Maximum;
            output.InitialQuantity = source.InitialQuantity;

            return output;
        }

        public void RemoveAllByCategory(string category)
        {
            // Only unequips the options in that category. A replacement set on such an option
            // stays in place, and Cost still counts it.
            foreach (EquipmentOption equipmentOption in this.Equipment)
            {
                if (equipmentOption.Equipment.Category == category)
                {
                    equipmentOption.Equipped = false;
                }
            }
        }

        public bool IsItemEquipped(string name)
        {
            bool output = false;

            // Matches an equipped option by its own name, or a replaced option by its
            // replacement's name. An unequipped option whose own name matches does not count.
            foreach (EquipmentOption equipmentOption in this.Equipment)
            {
                if (equipmentOption.Equipment.Name == name && equipmentOption.Equipped)
                {
                    output = true;
                    break;
                }
                else if (equipmentOption.HasReplacements && equipmentOption.Replacement != null)
                {
                    if (equipmentOption.Replacement.Equipment.Name == name)
                    {
                        output = true;
                        break;
                    }
                }
            }

            return output;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
