/*
 * A list of equipment that can be looked up by name or filtered by category into a new collection.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class EquipmentCollection : List<Equipment>
    {
        public Equipment this[string name]
        {
            get
            {
                foreach (var thing in this)
                    if (thing.Name == name) return thing;
                return null;
            }
        }

        public EquipmentCollection GetCategory(string name)
        {
            var collection = new EquipmentCollection();
            foreach (var thing in this)
                if (thing.Category == name) collection.Add(thing);
            return collection;
        }
    }
}
