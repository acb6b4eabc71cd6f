/*
 * A list of attributes that can also be looked up by name.
 */
using System;
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class AttributeCollection : List<Attribute>
    {
        public Attribute this[string name]
        {
            get
            {
                // The scan returns the first attribute whose name matches exactly
                // (case-sensitive), or null if none matches.
                foreach (var attribute in this)
                    if (attribute.Name == name) return attribute;
                return null;
            }
        }
    }
}
