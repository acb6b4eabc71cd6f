/*
 * A list of base units with a lookup by name that returns the first unit whose Name matches
 * exactly, or null when none does.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class BaseUnitCollection : List<BaseUnit>
    {
        public BaseUnit this[string name]
        {
            get
            {
                foreach (BaseUnit entity in this)
                {
                    if (entity.Name == name)
                    {
                        return entity;
                    }
                }
                return null;
            }
        }
    }
}
