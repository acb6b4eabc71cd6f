using System.Collections.Generic;
using System.Dynamic;

namespace ArmyBodger.Core
{
    /// <summary>
    /// The header of a game system or army book: each member read or set by name lives in
    /// Properties, keyed by the sentence-cased element name.
    /// </summary>
    public class Header : DynamicObject
    {
        public Header()
        {
            Properties = new Dictionary<string, object>();
        }

        public Dictionary<string, object> Properties { get; private set; }

        /// <summary>
        /// A member that the file left out reads as an empty string.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            if (!Properties.TryGetValue(binder.Name, out result))
            {
                result = "";
            }
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Properties[binder.Name] = value;
            return true;
        }
    }
}
