/*
 * Represents one piece of equipment a unit may carry, with its cost, limits and a list of
 * alternative options that can replace it. EquipReplacement picks one of those alternatives by
 * equipment name and marks this option unequipped when it is found. Reset clears that choice and
 * the replacement's cost offset. Cost adds CostOffset to the stored cost, and Copy makes a new
 * option with copies of the replacement list.
 */
namespace ArmyBodger.Core
{
    public class EquipmentOption
    {
        protected int cost;

        public EquipmentOption()
        {
            Replacements = new EquipmentOptionCollection();
            CostOffset = 0;
        }

        public string OverridenCategoryName { get; set; }

        public Equipment Equipment { get; set; }

        public int Cost
        {
            get
            {
                // Example: a stored cost of 10 with CostOffset 5 reads as 15; the setter stores
                // only the base part.
                return cost + this.CostOffset;
            }
            set
            {
                cost = value;
            }
        }

        public int CostOffset { get; set; }

        public int Maximum { get; set; }

        public bool Fixed { get; set; }

        public bool Equipped { get; set; }

        public bool Default { get; set; }

        public bool TwinLinked { get; set; }

        public string OnEquipEvent { get; set; }

        public bool HasReplacements
        {
            get
            {
                return Replacements.Count > 0;
            }
        } 

        public bool IsReplaced
        {
            get {
                return (this.Replacement != null);
            }
        }

        public bool ReplacementApplied
        {
            get
            {
                return (this.Replacement != null);
            }
        }

        public EquipmentOption Replacement { get; protected set; }
        public void EquipReplacement(string name)
        {
            this.Replacement = this.Replacements[name];
            // If the name matches no replacement, Replacement becomes null and the option stays
            // equipped. Otherwise the option is unequipped, and Unit.Cost counts the replacement's
            // cost instead of its own.
            this.Equipped = (this.Replacement == null);
        }

        public void Reset()
        {
            // Zeroes the offset on the replacement before dropping it, then re-equips this option
            // even if it had been unequipped directly.
            if (this.Replacement != null)
            {
                this.Replacement.CostOffset = 0;
                this.Replacement = null;
            }
            this.Equipped = true;
        }
        
        public EquipmentOptionCollection Replacements { get; set; }

        public EquipmentOption Copy()
        {
            return Copy(this);
        }

        public static EquipmentOption Copy(EquipmentOption source)
        {
            EquipmentOption output = new EquipmentOption();

            output.Equipment = source.Equipment;
            
            // Cost reads base plus offset, so the copy's base already includes the source's offset
            // and its own CostOffset stays 0. A source costing 10 with offset 5 gives a copy
            // costing 15.
            output.Cost = source.Cost;
            output.Maximum = source.Maximum;
            output.Fixed = source.Fixed;
            output.Equipped = source.Equipped;

            output.OnEquipEvent = source.OnEquipEvent;

            output.Default = source.Default;
            output.TwinLinked = source.TwinLinked;

            output.OverridenCategoryName = source.OverridenCategoryName;

            // Replacements are copied one by one, but Replacement and CostOffset are not, so a
            // copy starts with no replacement chosen.
            foreach (EquipmentOption item in source.Replacements)
            {
                output.Replacements.Add(item.Copy());
            }
            return output;
        }

        public string Description
        {
            get
            {
                string description = this.Equipment.Name;

                if (this.TwinLinked)
                {
                    // Example: equipment named Laser with TwinLinked set gives "Twin-linked
                    // Laser".
                    description = "Twin-linked " + description;
                }

                return description;
            }
        }

        public override string ToString()
        {
            // Shows the chosen replacement's description in place of this option's own.
            if (this.Replacement != null)
            {
                return this.Replacement.Description;
            }

            return this.Description;
        }
    }
}
