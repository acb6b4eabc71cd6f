/*
 * Loads a zipped army book into an ArmyBook object. It extracts the archive under a temp folder
 * named after the game system, checks for an index.xml whose root is armyBook, then fills the book
 * in a fixed order: header, scripts, equipment, base units, entries. That order matters because
 * entry upgrades and unit equipment look names up in the game system globals plus the book's
 * equipment, and units find their base unit by name. Body failures are handled per listed file,
 * with a console warning. Unknown upgrade or equipment names show a message box and are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Xml.Linq;
using System.Xml.XPath;

using ArmyBodger.Core.Utilities;

using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Modules;



namespace ArmyBodger.Core
{
	/// <summary>
	/// Holds the game systems used for lookup and one EquipmentParser that is reused for every
	/// equipment file.
	/// </summary>
	public class ArmyBookParser
	{
		public GameSystemCollection GameSystems { get; set; }
		public EquipmentParser EquipmentParser { get; set; }

		public ArmyBookParser(GameSystemCollection gameSystems)
		{
			GameSystems = gameSystems;
			EquipmentParser = new EquipmentParser();
		}

		/// <summary>
		/// The file is relative to armyBooksPath as "system/name.ext", and its first segment picks
		/// the game system. A file with no "/" makes the Substring call throw. For "sysA/Elves.abk"
		/// the archive is extracted to temp/sysA/Elves.abk, and the book folder is expected at
		/// temp/sysA/Elves.abk/Elves.
		/// </summary>
		public ArmyBook ParseArmyBookFile(string armyBooksPath, string file, string tempDirectory)
		{
			string fileFullPath = armyBooksPath + "/" + file;

			if (!File.Exists(fileFullPath))
			{
				throw new Exception("No such file: " + fileFullPath);
			}

			ArmyBook armyBook = new ArmyBook();

			string extractPath = tempDirectory + "/" + file;
			string gameSystemName = file.Substring(0, file.IndexOf("/"));

			try
			{
				// Extracting silently overwrites files left by an earlier load of the same book.
				Directory.CreateDirectory(tempDirectory + "/" + gameSystemName);
				Directory.CreateDirectory(extractPath);

				using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(fileFullPath))
				{
					zip.ExtractAll(extractPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			// The archive must contain a top-level folder named after the file without its
			// extension. In the example this step builds temp/sysA/Elves.abk/Elves.abk, then drops
			// the part after the last dot.
			extractPath = extractPath + "/" + file.Substring(file.IndexOf("/") + 1);
			extractPath = extractPath.Substring(0, extractPath.LastIndexOf(".")); // remove the extension

			if (!File.Exists(extractPath + "/index.xml"))
			{
				throw new Exception(file + " is not a valid army book file");
			}

			XDocument doc = null;
			try
			{
				doc = XDocument.Load(extractPath + "/index.xml");
			}
			catch
			{
				throw new Exception(file + " is not a valid XML file");
			}

			// The indexer returns null for an unknown name. The check runs only after the index
			// has loaded, so a bad archive is reported before an unsupported system.
			if (GameSystems[gameSystemName] == null)
			{
				throw new Exception(gameSystemName + " is not a supported game system.");
			}

			if (doc.Root.Name != "armyBook")
			{
				throw new Exception(file + " is XML but not an army book index file");
			}

			var gameSystem = GameSystems[gameSystemName];

      // Must be set before the parse steps below, because each of them resolves its listed files
      // from this path.
      armyBook.Header.ExtractPath = extractPath;

			ParseHeader(armyBook, doc, gameSystem);
			LoadScripts(armyBook, doc, gameSystem);
			ParseEquipment(armyBook, doc, gameSystem);
			ParseBaseUnits(armyBook, doc, gameSystem);
			ParseEntries(armyBook, doc, gameSystem);

			return armyBook;
		}

		/// <summary>
		/// Both paths are normalised, and a separator is appended to the base so a sibling folder
		/// such as "Elves2" does not pass a prefix test against "Elves". With base t/Elves,
		/// "../x.xml" resolves to t/x.xml and throws. The comparison ignores case. It returns the
		/// joined path, not the normalised one.
		/// </summary>
		private static string GetBookFilePath(string extractPath, string relativePath)
		{
			string baseFull = Path.GetFullPath(extractPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(Path.Combine(extractPath, relativePath));
			if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
			{
				throw new Exception("File is outside the army book: " + relativePath);
			}
			return extractPath + "/" + relativePath;
		}

		/// <summary>
		/// Each child element of header becomes a property keyed by its sentence-cased element
		/// name. GameSystem is added after them.
		/// </summary>
		protected void ParseHeader(ArmyBook armyBook, XDocument doc, GameSystem gs)
		{
			foreach (var header in doc.XPathSelectElements("armyBook/header/*"))
			{
				armyBook.Header.Properties.Add(Helpers.ConvertToSentenceCase(header.Name.ToString()), header.Value);
			}

			armyBook.Header.Properties.Add("GameSystem", gs.Name);
		}

		/// <summary>
		/// Only collects script paths and does not run them. A listed script that does not exist is
		/// skipped without a message, and a path outside the book is logged and skipped.
		/// </summary>
		protected void LoadScripts(ArmyBook armyBook, XDocument doc, GameSystem gs)
		{
			foreach (var script in doc.XPathSelectElements("armyBook/body/scripts/file"))
			{
				try
				{
					string scriptPath = GetBookFilePath(armyBook.Header.ExtractPath, script.Value);
					if (File.Exists(scriptPath))
					{
						armyBook.ScriptFiles.Add(scriptPath);
					}
				}
				catch
				{
					Console.WriteLine("Error adding script file: " + script.Value);
				}
			}
		}

		/// <summary>
		/// Book equipment is appended in the order listed in the index, and one unreadable file
		/// does not stop the rest.
		/// </summary>
		protected void ParseEquipment(ArmyBook armyBook, XDocument doc, GameSystem gs)
		{
			foreach (var equipmentElement in doc.XPathSelectElements("armyBook/body/equipment/file"))
			{
				try
				{
					armyBook.Equipment.AddRange(EquipmentParser.ParseEquipmentFile(GetBookFilePath(armyBook.Header.ExtractPath, equipmentElement.Value)));
				}
				catch
				{
					Console.WriteLine("Warning: Failed to open equipment file: " + equipmentElement.Value);
				}
			}
		}

		/// <summary>
		/// The catch covers the whole file, so a missing name element or a non-integer attribute
		/// value drops every base unit after it in that file. Units already read from that file
		/// stay in the book.
		/// </summary>
		protected void ParseBaseUnits(ArmyBook armyBook, XDocument doc, GameSystem gs)
		{
			XDocument baseUnitDocument;
			BaseUnit baseUnit;

			foreach (var baseUnitsElement in doc.XPathSelectElements("armyBook/body/baseUnits/file"))
			{
				try
				{
					baseUnitDocument = XDocument.Load(GetBookFilePath(armyBook.Header.ExtractPath, baseUnitsElement.Value));

					foreach (var baseUnitElement in baseUnitDocument.XPathSelectElements("baseUnits/baseUnit"))
					{
						baseUnit = new BaseUnit();
						baseUnit.Name = baseUnitElement.Element("name").Value;
						
						foreach (var attributeElement in baseUnitElement.XPathSelectElements("attributes/attribute"))
						{
							baseUnit.Attributes.Add(new Attribute(attributeElement.Attribute("name").Value, int.Parse(attributeElement.Attribute("value").Value)));
						}

						armyBook.BaseUnits.Add(baseUnit);
					}
				}
				catch
				{
					Console.WriteLine("Warning: Could not open: " + baseUnitsElement.Value);
				}
			}
		}

		/// <summary>
		/// As with base units, any exception abandons the rest of the current file but keeps the
		/// entries already added. Because the entry is added before its units are parsed, a bad
		/// unit leaves that entry in the book with only the units read so far.
		/// </summary>
		protected void ParseEntries(ArmyBook armyBook, XDocument doc, GameSystem gs)
		{
			XDocument entriesDocument;
			Entry entry;

			foreach (var entriesFileElement in doc.XPathSelectElements("armyBook/body/entries/file"))
			{
				try
				{
					entriesDocument = XDocument.Load(GetBookFilePath(armyBook.Header.ExtractPath, entriesFileElement.Value));

					foreach (var entryElement in entriesDocument.XPathSelectElements("entries/entry"))
					{
						entry = new Entry();
						entry.Name = entryElement.Element("name").Value;
						entry.Category = entryElement.Element("category").Value;
						if (entryElement.Element("special") != null)
						{
							// Only the exact strings "True" or "False" are read. Any other value
							// leaves IsSpecial at its default.
							if (entryElement.Element("special").Value == "True" || entryElement.Element("special").Value == "False")
							{
								entry.IsSpecial = bool.Parse(entryElement.Element("special").Value);
							}
						}
						if (entryElement.Element("onAddEvent") != null)
						{
							entry.OnAddEvent = entryElement.Element("onAddEvent").Value;
						}

						ParseUpgrades(armyBook, entryElement, gs, entry);

						armyBook.AvailableEntries.Add(entry);

						ParseUnits(armyBook, entryElement, gs, entry);
					}
				}
				catch
				{
					Console.WriteLine("Warning: Could not open: " + entriesFileElement.Value);
				}
			}
		}

		/// <summary>
		/// The combined lookup of globals and book equipment is rebuilt on every call. An upgrade
		/// whose name has no match is logged, reported in a message box and left out of the entry.
		/// </summary>
		protected void ParseUpgrades(ArmyBook armyBook, XElement entryElement, GameSystem gs, Entry entry)
		{
			EquipmentCollection allEquipment = new EquipmentCollection();
			allEquipment.AddRange(gs.Globals);
			allEquipment.AddRange(armyBook.Equipment);

			string upgradeName;
			Upgrade upgrade;

			foreach (var upgradeElement in entryElement.XPathSelectElements("upgrades/upgrade"))
			{
				upgradeName = upgradeElement.Attribute("name").Value;
				upgrade = new Upgrade();
				upgrade.Name = upgradeName;
				upgrade.Equipment = allEquipment[upgradeName];

				if (upgrade.Equipment == null)
				{
					Console.WriteLine("Skipping unknown upgrade option: " + upgradeName + " in entry: " + entry.Name);
          string unitName = "UNKNOWN";
          // For upgrades/upgrade the grandparent is the entry element. The great-grandparent is
          // tried next, and "UNKNOWN" is used if neither has a name element.
          if (upgradeElement.Parent.Parent.Element("name") != null)
          {
            unitName = upgradeElement.Parent.Parent.Element("name").Value;
          }
          else if (upgradeElement.Parent.Parent.Parent.Element("name") != null)
          {
            unitName = upgradeElement.Parent.Parent.Parent.Element("name").Value;
          }
          System.Windows.Forms.MessageBox.Show("Upgrade \"" + upgradeName + "\" cannot be found in unit " + unitName);
					continue;
				}

				if (upgradeElement.Attribute("cost") != null)
				{
					upgrade.Cost = int.Parse(upgradeElement.Attribute("cost").Value);
				}
				else
				{
					upgrade.Cost = 0;
				}

				if (upgradeElement.Attribute("default") != null)
				{
					// bool.Parse accepts "true" or "false" in any letter case. Any other value
					// throws, which abandons the rest of the entries file.
					upgrade.Default = bool.Parse(upgradeElement.Attribute("default").Value);
				}
				else
				{
					upgrade.Default = false;
				}

				if (upgradeElement.Attribute("onUpgrade") != null)
				{
					upgrade.OnUpgradeEvent = upgradeElement.Attribute("onUpgrade").Value;
				}

        if (upgradeElement.Attribute("applyToAll") != null)
        {
          upgrade.CostIsUnitWide = bool.Parse(upgradeElement.Attribute("applyToAll").Value);
        }
        else
        {
          upgrade.CostIsUnitWide = false;
        }

        // Default upgrades start applied, so the initial entry already includes them.
        if (upgrade.Default)
				{
					upgrade.Applied = true;
				}

				entry.Upgrades.Add(upgrade);
			}
		}

		/// <summary>
		/// The attributes name, base, cost, quantity, minimum and maximum are required. If one is
		/// missing or is not an integer, the exception ends the rest of the entries file in
		/// ParseEntries. isPrimary defaults to false, and replaces is only set when present.
		/// </summary>
		protected void ParseUnits(ArmyBook armyBook, XElement entryElement, GameSystem gs, Entry entry)
		{
			Unit unit;

			foreach (var unitElement in entryElement.XPathSelectElements("units/unit"))
			{
				unit = new Unit();
				unit.Name = unitElement.Attribute("name").Value;
				unit.BaseUnit = armyBook.BaseUnits[unitElement.Attribute("base").Value];
				unit.BaseCost = int.Parse(unitElement.Attribute("cost").Value);
				unit.InitialQuantity = int.Parse(unitElement.Attribute("quantity").Value);
				unit.Minimum = int.Parse(unitElement.Attribute("minimum").Value);
				unit.Maximum = int.Parse(unitElement.Attribute("maximum").Value);
				unit.IsPrimary = false;
				if (unitElement.Attribute("isPrimary") != null)
				{
					unit.IsPrimary = bool.Parse(unitElement.Attribute("isPrimary").Value);
				}

				if(unitElement.Attribute("replaces") != null)
				{
          unit.Replaces = unitElement.Attribute("replaces").Value;
        }

				ParseUnitEquipment(armyBook, unitElement, gs, unit);

				entry.PossibleUnits.Add(unit);
			}
		}

		/// <summary>
		/// Archetypes without a name attribute are ignored entirely. Each named archetype maps to
		/// its own option list, built from its direct item children. The loose equipment/item
		/// options go into unit.Equipment separately. Items that cannot be resolved are left out of
		/// both.
		/// </summary>
		protected void ParseUnitEquipment(ArmyBook armyBook, XElement unitElement, GameSystem gs, Unit unit)
		{
			EquipmentCollection allEquipment = new EquipmentCollection();
			allEquipment.AddRange(gs.Globals);
			allEquipment.AddRange(armyBook.Equipment);

			string archetypeName;
			EquipmentOptionCollection archetypeEquipmentOptionsCollection;
			EquipmentOption archetypeEquipmentOption;

			foreach (var archetypeElement in unitElement.XPathSelectElements("equipment/archetype"))
			{
				archetypeName = (string)archetypeElement.Attribute("name");
				archetypeEquipmentOptionsCollection = new EquipmentOptionCollection();

				if (archetypeName != null)
				{
					foreach (var equipmentOptionElement in archetypeElement.Elements("item"))
					{
						archetypeEquipmentOption = ParseEquipmentOption(equipmentOptionElement, allEquipment);

						if (archetypeEquipmentOption != null)
						{
							archetypeEquipmentOptionsCollection.Add(archetypeEquipmentOption);
						}
					}

					unit.Archetypes.Add(archetypeName, archetypeEquipmentOptionsCollection);
				}
			}

			EquipmentOption equipmentOption;

			foreach (var equipmentElement in unitElement.XPathSelectElements("equipment/item"))
			{
				equipmentOption = ParseEquipmentOption(equipmentElement, allEquipment);
				if (equipmentOption != null)
				{
					unit.Equipment.Add(equipmentOption);
				}
			}
		}

		/// <summary>
		/// Resolves one item element against the given equipment and returns null if the name is
		/// unknown. Optional attributes override the defaults set first: cost 0, not fixed, not
		/// default.
		/// </summary>
		protected EquipmentOption ParseEquipmentOption(XElement equipmentElement, EquipmentCollection equipment)
		{
			var equipmentOption = new EquipmentOption();
			equipmentOption.Cost = 0;
			equipmentOption.Fixed = false;
			equipmentOption.Default = false;

			string name = equipmentElement.Attribute("name").Value;
			equipmentOption.Equipment = equipment[name];

			if (equipmentOption.Equipment == null)
			{
        string unitName = "UNKNOWN";
        // For equipment/item the grandparent is the unit element, which carries a name attribute.
        // For an archetype item it is the equipment element, so the great-grandparent is tried.
        if (equipmentElement.Parent.Parent.Attribute("name") != null)
        {
          unitName = equipmentElement.Parent.Parent.Attribute("name").Value;
        }
        else if (equipmentElement.Parent.Parent.Parent.Attribute("name") != null)
        {
          unitName = equipmentElement.Parent.Parent.Parent.Attribute("name").Value;
        }
        System.Windows.Forms.MessageBox.Show("Equipment \"" + name + "\" cannot be found in unit " + unitName);
				return null;
			}

			if (equipmentElement.Attribute("cost") != null)
			{
				equipmentOption.Cost = int.Parse(equipmentElement.Attribute("cost").Value);
			}
			if (equipmentElement.Attribute("category") != null)
			{
				equipmentOption.OverridenCategoryName = equipmentElement.Attribute("category").Value;
			}
			if (equipmentElement.Attribute("fixed") != null)
			{
				equipmentOption.Fixed = bool.Parse(equipmentElement.Attribute("fixed").Value);
			}
			if (equipmentElement.Attribute("default") != null)
			{
				equipmentOption.Default = bool.Parse(equipmentElement.Attribute("default").Value);
			}
			if (equipmentElement.Attribute("twinLinked") != null)
			{
				equipmentOption.TwinLinked = bool.Parse(equipmentElement.Attribute("twinLinked").Value);
			}
			if (equipmentElement.Attribute("onEquip") != null)
			{
				equipmentOption.OnEquipEvent = equipmentElement.Attribute("onEquip").Value;
			}
			if (equipmentElement.Attribute("maximum") != null)
			{
				equipmentOption.Maximum = int.Parse(equipmentElement.Attribute("maximum").Value);
			}

			// Default options start equipped.
			if (equipmentOption.Default)
			{
				equipmentOption.Equipped = true;
			}

			EquipmentOption replacement;

			// Nested item children are replacement options. They are parsed recursively with the
			// same rules, so replacements can have their own replacements, and unknown ones are
			// dropped.
			foreach (var replacementElement in equipmentElement.XPathSelectElements("item"))
			{
				replacement = ParseEquipmentOption(replacementElement, equipment);
				if (replacement != null)
				{
					equipmentOption.Replacements.Add(replacement);
				}
			}

			return equipmentOption;
		}
	}
}
