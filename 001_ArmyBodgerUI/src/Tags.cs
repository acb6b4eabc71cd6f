/*
 * Bundles a unit, an entry item, an equipment option and a replacement option into one object, set
 * through the constructor or its properties. CheckBoxTag adds no members; it carries the same four
 * values under a separate type that type checks can tell apart.
 */
using ArmyBodger.Core;

namespace ArmyBodger.UI
{
    public class NumericUpDownTag
    {
        public Unit Unit { get; set; }
        public EntryItem Entry { get; set; }
        public EquipmentOption Option { get; set; }
        public EquipmentOption Replacement  {get; set;}

        public NumericUpDownTag(Unit unit, EntryItem entry, EquipmentOption option, EquipmentOption replacement)
        {
            Unit = unit;
            Entry = entry;
            Option = option;
            Replacement = replacement;
        }
    }

    public class CheckBoxTag : NumericUpDownTag
    {
        public CheckBoxTag(Unit unit, EntryItem entry, EquipmentOption option, EquipmentOption replacement)
            : base(unit, entry, option, replacement) {}
    }
}
