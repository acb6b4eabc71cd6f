/*
 * A list of units with a name filter and a copy. GetUnitsByName returns a new collection holding
 * the same unit objects, which Unit uses to count same-named units against its limits. Copy
 * duplicates each unit with Unit.Copy(null), so the copies belong to no entry and their Cost
 * leaves out entry upgrades.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class UnitCollection : List<Unit>
    {
        public UnitCollection GetUnitsByName(string name)
        {
            UnitCollection output = new UnitCollection();

            foreach (Unit item in this)
            {
                if (item.Name == name)
                {
                    output.Add(item);
                }
            }

            return output;
        }

        public UnitCollection Copy()
        {
            return Copy(this);
        }

        public static UnitCollection Copy(UnitCollection source)
        {
            UnitCollection output = new UnitCollection();

            foreach (Unit unit in source)
            {
                output.Add(unit.Copy(null));
            }

            return output;
        }
    }
}
