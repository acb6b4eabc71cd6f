/*
 * Reads an equipment XML file into an EquipmentCollection. It first checks that the file exists,
 * loads as XML and has an equipment root. It then walks each category element and turns every item
 * inside it into an Equipment carrying the category's name, a description and bonuses built from
 * attribute elements. A failure in any of the three checks throws a plain Exception naming the
 * file.
 */
using System;
using System.IO;
using System.Xml.XPath;
using System.Xml.Linq;
using ArmyBodger.Core.Utilities;

namespace ArmyBodger.Core
{
    public class EquipmentParser
    {
        public EquipmentCollection ParseEquipmentFile(string file)
        {
            EquipmentCollection output = new EquipmentCollection();

            // check filename exists
            if (!File.Exists(file))
            {
                throw new Exception(file + " does not exist");
            }

            // Load XML parser
            XDocument doc = null;
            try
            {
                doc = XDocument.Load(file);
            }
            catch 
            {
                // Any load error, including malformed XML or an unreadable file, is reported with
                // this one message.
                throw new Exception(file + " is not an XML file");
            }

            // check root is equipment
            if (doc.Root.Name != "equipment" )
            {
                throw new Exception(file + " is not a valid equipment file");
            }


            // get categories
            foreach (XElement categoryElement in
                doc.XPathSelectElements("equipment/category"))
            {
                // A category without a name attribute gets Unknown and a console warning instead
                // of failing.
                string categoryName = "Unknown";

                // get category name attribute
                if (categoryElement.Attribute("name") == null)
                {
                    System.Console.WriteLine("Warning: in " + file + " there is an unamed category, using Unknown");
                }
                else
                {
                    categoryName = categoryElement.Attribute("name").Value;
                }


                // add each item
                foreach (XElement itemElement in
                    categoryElement.XPathSelectElements("item"))
                {
                    Equipment item = new Equipment();

                    // set item name
                    item.Name = itemElement.Element("name").Value;

                    // description exists?
                    if (itemElement.Element("description") != null)
                    {
                        item.Description = itemElement.Element("description").Value;
                    }
                    else
                    {
                        item.Description = "No description";
                    }

                    // set category
                    item.Category = categoryName;

                    // now look for bonuses
                    foreach (XElement equipmentAddonElement in
                        itemElement.XPathSelectElements("bonuses/attributes/attribute"))
                    {
                        // create bonus
                        Bonus bonus = new Bonus(
                            equipmentAddonElement.Element("name").Value,
                            int.Parse(equipmentAddonElement.Element("value").Value),
                            (BonusType)Enum.Parse(typeof(BonusType),
                                Helpers.ConvertToSentenceCase(equipmentAddonElement.Element("value").Attribute("type").Value)));

                        // add bonus to item
                        item.Bonuses.Add(bonus);
                    }

                    // add item to output
                    output.Add(item);
                }
            }

            return output;
        }
    }
}
