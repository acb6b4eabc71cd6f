namespace ArmyBodger.Core
{
    /// <summary>
    /// A named value of a base unit, such as a characteristic.
    /// </summary>
    public class Attribute
    {
        public Attribute(string name, int value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public int Value { get; set; }
    }
}
