/*
 * Holds one army entry: the units it has, the units it may take, its upgrades and its string tags.
 * From these it works out a cost, a one-line summary and an XML fragment. CreateDefaultEntry
 * copies the entry and fills the copy with each possible unit's initial quantity. AddUnit then
 * adds or swaps units only when a possible unit passes its permission check against this entry.
 * The removal methods here never take upgrades out of the collection; they only clear Applied, and
 * Cost, Description and ToXml count only applied upgrades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;

namespace ArmyBodger.Core
{
    public class Entry
    {
        /// <summary>
        /// All three unit and upgrade collections start empty and both offsets start at zero, so a
        /// new entry costs 0 and GetPrimary returns "". Name and Category stay null until set.
        /// </summary>
        public Entry()
        {
            Upgrades = new UpgradeCollection();
            Units = new UnitCollection();
            PossibleUnits = new UnitCollection();
            Tags = new Dictionary<string, string>();
            CostOffset = 0;
            WargearCostOffset = 0;
            IsSpecial = false;
        }

        public String Name { get; set; }

        public String Category { get; set; }

        public bool IsSpecial { get; set; }

        public int CostOffset { get; set; }

        public int WargearCostOffset { get; set; }

        public Dictionary<String, String> Tags { get; set; }

        public UpgradeCollection Upgrades { get; set; }

        public UnitCollection Units { get; set; }

        public UnitCollection PossibleUnits { get; set; }

        public String OnAddEvent { get; set; }

        /// <summary>
        /// Adds the tag or overwrites it, so setting a name twice keeps the last value.
        /// </summary>
        public void SetTag(String name, String value)
        {
            if (!Tags.ContainsKey(name))
            {
                Tags.Add(name, value);
            }
            else
            {
                Tags[name] = value;
            }
        }

        /// <summary>
        /// Uses the dictionary indexer, so an absent name throws KeyNotFoundException rather than
        /// returning a default.
        /// </summary>
        public String GetTag(String name)
        {
            return Tags[name];
        }

        /// <summary>
        /// Dictionary.Remove on an absent name just returns false, so this is a no-op then.
        /// </summary>
        public void RemoveTag(String name)
        {
            Tags.Remove(name);
        }

        /// <summary>
        /// Sums both offsets, every unit's own cost and each applied upgrade. An upgrade flagged
        /// CostIsUnitWide is added once; any other is multiplied by the unit count. For example,
        /// with 3 units and an upgrade costing 5, the first case adds 5 and the second adds 15.
        /// With no units, the second case adds nothing.
        /// </summary>
        public int Cost
        {
            get
            {
                int total = 0;

                total += CostOffset;
                total += WargearCostOffset;

                foreach (Unit unit in Units)
                {
                    total += unit.Cost;
                }

                foreach (Upgrade upgrade in Upgrades)
                {
                    if (upgrade.Applied)
                    {
                        if (upgrade.CostIsUnitWide)
                        {
                            total += upgrade.Cost;
                        }
                        else
                        {
                            total += Units.Count * upgrade.Cost;
                        }
                    }
                }

                return total;
            }
        }

        /// <summary>
        /// Returns the name of the first unit marked primary, in collection order, or "" when none
        /// is.
        /// </summary>
        public String GetPrimary()
        {
            foreach (Unit unit in Units)
            {
                if (unit.IsPrimary)
                {
                    return unit.Name;
                }
            }

            return "";
        }

        /// <summary>
        /// The copy already carries this entry's current units, so the default units are appended
        /// after them. A possible unit with InitialQuantity 2 yields two separate copies; zero or
        /// less yields none.
        /// </summary>
        public Entry CreateDefaultEntry()
        {
            Entry result = this.Copy();

            foreach (Unit possibleUnit in PossibleUnits)
            {
                if (possibleUnit.InitialQuantity > 0)
                {
                    for (int i = 0; i < possibleUnit.InitialQuantity; i++)
                    {
                        result.Units.Add(possibleUnit.Copy(result));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Takes the first possible unit that has the name and passes IsAddPermitted. A same-named
        /// candidate that fails is skipped and later ones are tried. If none passes, the entry is
        /// left unchanged and false is returned.
        /// </summary>
        public bool AddUnit(String name)
        {
            Unit unit = null;
            foreach (Unit candidate in PossibleUnits)
            {
                if (candidate.Name == name && candidate.IsAddPermitted(this))
                {
                    unit = candidate;
                    break;
                }
            }

            if (unit == null)
            {
                return false;
            }

            // The possible model that passed the permission check is the one added.
            if (unit.Replaces == null || unit.Replaces.Length == 0)
            {
                Units.Add(unit.Copy(this));
                return true;
            }

            if (unit.Replaces != null)
            {
                // With a Replaces value, the first current unit matched by it is removed and the
                // new copy appended. If nothing matches, nothing changes and the call returns
                // false.
                if (Units.GetUnitsByName(unit.Replaces).Count > 0)
                {
                    Unit replacementTarget = Units.GetUnitsByName(unit.Replaces)[0];
                    Units.Remove(replacementTarget);
                    Units.Add(unit.Copy(this));
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// The copy keeps CostOffset and WargearCostOffset, so it costs what the source does.
        /// </summary>
        public Entry Copy()
        {
            return Entry.Copy(this);
        }

        /// <summary>
        /// Builds a new entry and adds a copy of each upgrade and unit, handing the new entry to
        /// every unit copy. Tags are copied pair by pair into the new dictionary, so later tag
        /// edits on either entry do not reach the other.
        /// </summary>
        public static Entry Copy(Entry source)
        {
            Entry result = new Entry();

            result.Name = source.Name;
            result.Category = source.Category;
            result.IsSpecial = source.IsSpecial;
            result.OnAddEvent = source.OnAddEvent;
            result.CostOffset = source.CostOffset;
            result.WargearCostOffset = source.WargearCostOffset;

            foreach (Upgrade upgrade in source.Upgrades)
            {
                result.Upgrades.Add(upgrade.Copy());
            }

            foreach (Unit unit in source.Units)
            {
                result.Units.Add(unit.Copy(result));
            }

            foreach (Unit unit in source.PossibleUnits)
            {
                result.PossibleUnits.Add(unit.Copy(result));
            }

            foreach (String key in source.Tags.Keys)
            {
                result.Tags.Add(key, source.Tags[key]);
            }

            return result;
        }

        /// <summary>
        /// Clears Applied on every upgrade whose equipment has the category. Matching upgrades stay
        /// in the collection, and no match changes nothing.
        /// </summary>
        public void RemoveUpgradesByCategory(String category)
        {
            foreach (Upgrade upgrade in Upgrades)
            {
                if (upgrade.Equipment.Category == category)
                {
                    upgrade.Applied = false;
                }
            }
        }

        /// <summary>
        /// Clears Applied on every upgrade whose equipment has the name. It does not stop at the
        /// first one.
        /// </summary>
        public void RemoveUpgradeByName(String name)
        {
            foreach (Upgrade upgrade in Upgrades)
            {
                if (upgrade.Equipment.Name == name)
                {
                    upgrade.Applied = false;
                }
            }
        }

        /// <summary>
        /// Counts units of the given type that carry the equipment. A directly equipped option
        /// counts the unit once and skips its archetypes. Otherwise, each archetype whose
        /// same-keyed upgrade is applied and equips the item adds one, so a single unit can count
        /// more than once.
        /// </summary>
        public int NumberOfUnitsEquipped(String unitType, String equipment)
        {
            int result = 0;

            foreach (Unit unit in Units)
            {
                if (unit.Name != unitType)
                {
                    continue;
                }

                if (unit.Equipment[equipment] != null && unit.Equipment[equipment].Equipped)
                {
                    result++;
                    continue;
                }

                foreach (KeyValuePair<String, EquipmentOptionCollection> archetype in unit.Archetypes)
                {
                    if (Upgrades[archetype.Key].Applied && archetype.Value[equipment] != null && archetype.Value[equipment].Equipped)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds text such as "1 x Sergeant,2 x Trooper (Banner,1 x Plasma gun)". The primary
        /// model comes first and the other models follow in sorted order. Then come the applied
        /// upgrade names and the counted optional equipment inside parentheses.
        /// </summary>
        public String Description
        {
            get
            {
                StringBuilder result = new StringBuilder();

                Dictionary<String, int> modelCounts = new Dictionary<string, int>();
                Dictionary<String, int> equipmentCounts = new Dictionary<string, int>();
                List<String> modelDescriptions = new List<string>();
                List<String> equipmentDescriptions = new List<string>();

                String primaryName = null;

                foreach (Unit unit in Units)
                {
                    if (modelCounts.ContainsKey(unit.Name))
                    {
                        modelCounts[unit.Name]++;
                    }
                    else
                    {
                        modelDescriptions.Add(unit.Name);
                        modelCounts.Add(unit.Name, 1);

                        // Primary status is read only from the first unit of each name. If several
                        // names have a primary unit there, the last one found is the one put
                        // first.
                        if (unit.IsPrimary)
                        {
                            primaryName = unit.Name;
                        }
                    }

                    foreach (EquipmentOption option in unit.Equipment)
                    {
                        if (option.Equipped)
                        {
                            // A description enters the list only through an equipped option that
                            // is neither fixed nor default. Once it is listed, any later equipped
                            // option with that description raises its count.
                            if (!equipmentDescriptions.Contains(option.Description))
                            {
                                if (!option.Fixed && !option.Default)
                                {
                                    equipmentDescriptions.Add(option.Description);
                                    equipmentCounts.Add(option.Description, 1);
                                }
                            }
                            else
                            {
                                equipmentCounts[option.Description]++;
                            }
                        }
                        else if (option.Replacement != null)
                        {
                            if (!equipmentDescriptions.Contains(option.Replacement.Description))
                            {
                                equipmentDescriptions.Add(option.Replacement.Description);
                                equipmentCounts.Add(option.Replacement.Description, 1);
                            }
                            else
                            {
                                equipmentCounts[option.Replacement.Description]++;
                            }
                        }
                    }
                }

                // Both lists use the default string comparer, and the insertion order of units is
                // lost here.
                modelDescriptions.Sort();
                equipmentDescriptions.Sort();

                if (primaryName != null)
                {
                    result.Append(modelCounts[primaryName] + " x " + primaryName + ",");
                }

                foreach (String modelDescription in modelDescriptions)
                {
                    if (modelDescription != primaryName)
                    {
                        result.Append(modelCounts[modelDescription] + " x " + modelDescription + ",");
                    }
                }


                // Drops the trailing comma; with no models there is none.
                if (result.Length > 0)
                {
                    result.Remove(result.Length - 1, 1);
                }

                result.Append(" (");

                // Upgrades are written uncounted and in collection order, before the sorted
                // equipment.
                foreach (Upgrade upgrade in Upgrades)
                {
                    if (upgrade.Applied)
                        result.Append(upgrade.Equipment.Name + ",");
                }

                foreach (String option in equipmentDescriptions)
                {
                    result.Append(equipmentCounts[option] + " x " + option + ",");
                }

                // Drops the trailing comma after the upgrades and options; with none of either it
                // removes the opening parenthesis instead.
                result.Remove(result.Length - 1, 1);

                // Closes the list only when the opening parenthesis survived the trim. Otherwise
                // the text ends with the space from " (", as in "2 x Trooper ".
                if (result.ToString().IndexOf("(") > -1)
                {
                    result.Append(")");
                }

                return result.ToString();
            }
        }

        /// <summary>
        /// Writes the entry as an XML fragment indented for nesting. Names are escaped, and tag
        /// values sit in CDATA sections, a "]]>" in them split across two sections.
        /// </summary>
        public String ToXml()
        {
            StringBuilder result = new StringBuilder();

            result.Append("  <entry name=\"" + SecurityElement.Escape(Name) + "\" category=\"" + SecurityElement.Escape(Category) + "\">\n");
            
            foreach (Upgrade upgrade in Upgrades)
            {
                if (upgrade.Applied)
                {
                    result.Append("    <upgrade name=\"" + SecurityElement.Escape(upgrade.Equipment.Name) + "\"/>\n");
                }
            }

            result.Append("    <tags>\n");
            // Tags come out in dictionary enumeration order.
            foreach (String key in Tags.Keys)
            {
                // A null tag value is written as an empty CDATA section.
                result.Append("      <tag name=\"" + SecurityElement.Escape(key) + "\"><![CDATA[" + (Tags[key] ?? "").Replace("]]>", "]]]]><![CDATA[>") + "]]></tag>\n");
            }
            result.Append("    </tags>\n");

            result.Append("    <units>\n");
            // Each unit gets its own element, so repeated models are listed once per copy rather
            // than counted as in Description.
            foreach (Unit unit in Units)
            {
                result.Append("      <unit name=\"" + SecurityElement.Escape(unit.Name) + "\">\n");

                // Equipped options are written, and options whose replacement has been applied,
                // each with that replacement as an attribute.
                foreach (EquipmentOption item in unit.Equipment)
                {
                    if (item.Equipped || item.ReplacementApplied)
                    {
                        result.Append("        <option name=\"" + SecurityElement.Escape(item.Equipment.Name) + "\"");
                        if (item.ReplacementApplied)
                        {
                            result.Append(" replacement=\"" + SecurityElement.Escape(item.Replacement.Equipment.Name) + "\"");
                        }
                        result.Append("/>\n");
                    }
                }

                result.Append("      </unit>\n");
            }

            result.Append("    </units>\n");
            result.Append("  </entry>\n");
            return result.ToString();
        }

        /// <summary>
        /// Returns Name, which is null on a fresh entry.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

    }
}
