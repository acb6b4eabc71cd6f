/*
 * Pairs an attribute name with an amount and an operation, which ApplyBonus runs on a given
 * integer.
 */
using System;

namespace ArmyBodger.Core
{
    public class Bonus
    {
        public Bonus(string attribute, int value, BonusType type)
        {
            Attribute = attribute;
            Value = value;
            Type = type;
        }
        public string Attribute { get; set; }
        public int Value { get; set; }
        public BonusType Type { get; set; }

        public int ApplyBonus(int value)
        {
            switch (Type)
            {
                case BonusType.Add: return value + Value;
                case BonusType.Subtract: return value - Value;
                // Integer division truncates toward zero, so 7 divided by 2 gives 3, and a Value
                // of 0 throws.
                case BonusType.Divide: return value / Value;
                case BonusType.Multiply: return value * Value;
                case BonusType.Set: return Value;
                // Any other type returns the input unchanged.
                default: return value;
            }
        }
    }
}
