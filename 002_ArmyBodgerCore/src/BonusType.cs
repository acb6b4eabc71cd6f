/*
 * Bonus kinds that EquipmentParser parses from each value element's type attribute.
 */
namespace ArmyBodger.Core
{
    public enum BonusType
    {
        Add,
        Subtract,
        Multiply,
        Divide,
        Set
    }
}
