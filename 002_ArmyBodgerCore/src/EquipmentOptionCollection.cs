/*
 * A list of equipment options with lookup, filtering and copying. The name indexer returns the
 * first option whose equipment name matches, or null. Equipped returns a new collection holding
 * those same option objects that are equipped. Copy copies each option through
 * EquipmentOption.Copy, so equipping a copy leaves the source untouched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ArmyBodger.Core
{
    public class EquipmentOptionCollection : List<EquipmentOption>
    {
        public EquipmentOption this[string name]
        {
            get
            {
                foreach (EquipmentOption option in this)
                {
                    if (option.Equipment.Name == name)
                    {
                        return option;
                    }
                }
                return null;
            }
        }

        // Gets options that are equipped
        public EquipmentOptionCollection Equipped
        {
            get
            {
                // Rebuilt on every read, so changes to the options show up the next time it is
                // read.
                EquipmentOptionCollection output = new EquipmentOptionCollection();
                foreach (EquipmentOption option in this)
                {
                    if (option.Equipped)
                    {
                        output.Add(option);
                    }
                }
                return output;
            }
        }

        public EquipmentOptionCollection Copy()
        {
            return Copy(this);
        }

        public static EquipmentOptionCollection Copy(EquipmentOptionCollection source)
        {
            EquipmentOptionCollection output = new EquipmentOptionCollection();

            foreach (EquipmentOption option in source)
            {
                output.Add(option.Copy());
            }

            return output;
        }

        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            // Lists the equipment names of equipped options, each followed by a space, for example
            // "Sword Shield ". Options swapped for a replacement are unequipped and so left out,
            // and an empty result is an empty string.
            foreach (EquipmentOption upgrade in this.Equipped)
            {
                output.Append(upgrade.Equipment.Name + " ");
            }
            return output.ToString();
        }
    }
}
