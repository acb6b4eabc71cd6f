/*
 * A named unit with its attributes; each new unit starts with an empty collection.
 */
namespace ArmyBodger.Core
{
    public class BaseUnit
    {
        public BaseUnit()
        {
            Attributes = new AttributeCollection();
        }

        public string Name { get; set; }
        public AttributeCollection Attributes { get; set; }
    }
}
