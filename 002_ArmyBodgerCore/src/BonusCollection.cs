/*
 * A plain list of bonuses that adds no members of its own.
 */
using System.Collections.Generic;

namespace ArmyBodger.Core
{
    public class BonusCollection : List<Bonus>
    {

    }
}
