/*
 * Holds an army book's contents: a dynamic header, a list of script file strings, base units,
 * equipment and the entries available for lists. The constructor gives each property an empty
 * instance, so a new book needs no null checks before items are added.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class ArmyBook
    {
        public ArmyBook()
        {
            Header = new ArmyBodger.Core.Header();
            ScriptFiles = new List<string>();

            BaseUnits = new BaseUnitCollection();
            Equipment = new EquipmentCollection();
            AvailableEntries = new EntryCollection();
        }

        /// <summary>
        /// Dynamic, so header members are bound at run time.
        /// </summary>
        public dynamic Header { get; set; }

        public List<string> ScriptFiles { get; set; }

        public BaseUnitCollection BaseUnits { get; set; }

        public EquipmentCollection Equipment { get; set; }

        public EntryCollection AvailableEntries { get; set; }
    }
}
