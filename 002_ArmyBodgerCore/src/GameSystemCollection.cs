/*
 * A list of game systems looked up by the name in each system's header, returning the first match
 * or null.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class GameSystemCollection : List<GameSystem>
    {
        public GameSystem this[string name]
        {
            get
            {
                foreach (var thing in this)
                    if (thing.Header.Name == name) return thing;
                return null;
            }
        }
    }
}
