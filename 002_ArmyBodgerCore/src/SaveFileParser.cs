/*
 * Rebuilds the entries of a saved list from an XML document, using the army book's available
 * entries as templates. For each list/entry element it creates the named entry's default entry. It
 * then sets that entry to what the file records: upgrades applied by name, tags set, and units
 * copied from the entry's possible units with only the listed options equipped or replaced. Each
 * entry element needs name and category attributes. A missing one, or a name absent from
 * AvailableEntries, leaves a null that throws when used.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace ArmyBodger.Core
{
    public class SaveFileParser
    {
        public EntryCollection Load(ArmyBook armyBook, XDocument doc, GameSystem gameSystem)
        {
            EntryCollection output = new EntryCollection();

            // Get list
            foreach (XElement entryElement in
                doc.XPathSelectElements("list/entry"))
            {
                string entryName = entryElement.Attribute("name").Value;
                string category = entryElement.Attribute("category").Value;
                Entry entry = armyBook.AvailableEntries[entryName].CreateDefaultEntry();
                // Cleared so that only units listed in the file end up in the entry.
                entry.Units.Clear();

                // Get upgrades: only those named in the file are applied
                foreach (Upgrade upgrade in entry.Upgrades)
                {
                    upgrade.Applied = false;
                }
                foreach (XElement upgradeElement in
                    entryElement.XPathSelectElements("upgrade"))
                {
                    string upgradeName = upgradeElement.Attribute("name").Value;

                    // Every upgrade whose equipment name matches is applied, so repeated names are
                    // all applied; a name with no match is ignored.
                    foreach (Upgrade upgradeInArmyBook in entry.Upgrades)
                    {
                        if (upgradeInArmyBook.Equipment.Name == upgradeName)
                        {
                            upgradeInArmyBook.Applied = true;
                        }
                    }
                }

                // Load tags
                foreach (XElement tagElement in
                    entryElement.XPathSelectElements("tags/tag"))
                {
                    // Each tag element supplies its name attribute as the key and its text content
                    // as the value, in file order.
                    entry.SetTag(tagElement.Attribute("name").Value, tagElement.Value);
                }
                
                // Get units
                foreach (XElement unitElement in
                    entryElement.XPathSelectElements("units/unit"))
                {
                    // Each possible unit whose name matches is copied, so a unit element adds one
                    // unit per matching template and none if nothing matches.
                    foreach (Unit possibleUnit in entry.PossibleUnits)
                    {
                        if (possibleUnit.Name == unitElement.Attribute("name").Value)
                        {
                            // Copying with the entry ties the new unit to it, so Unit.Cost counts
                            // the entry's applied upgrades.
                            Unit selectedUnit = possibleUnit.Copy(entry);

                            // Highlight its chosen options: only those named in the file are
                            // equipped
                            foreach (EquipmentOption option in selectedUnit.Equipment)
                            {
                                // Cleared first because the copy keeps the template's Equipped
                                // flags.
                                option.Equipped = false;
                            }
                            foreach (XElement optionElement in
                                unitElement.XPathSelectElements("option"))
                            {
                                string optionName = optionElement.Attribute("name").Value;

                                foreach (EquipmentOption option in selectedUnit.Equipment)
                                {
                                    // The named option is equipped, or given its replacement
                                    // when the file names one.
                                    if (option.Equipment.Name == optionName)
                                    {
                                        option.Equipped = true;

                                        if (optionElement.Attribute("replacement") != null)
                                        {
                                            // A replacement name that matches none of the option's
                                            // replacements leaves the option equipped with no
                                            // replacement. A match unequips the option so that its
                                            // replacement's cost is counted instead.
                                            option.EquipReplacement(
                                                optionElement.Attribute("replacement").Value);
                                        }
                                    }
                                }
                            }

                            // add it to the possible options
                            entry.Units.Add(selectedUnit);
                        }
                    }
                }

                output.Add(entry);
            }

            return output;
        }

    }
}
