/*
 * An exception type whose only constructor passes a message to Exception.
 */
using System;

namespace ArmyBodger.Core
{
    public class GameSystemParserException : Exception
    {
        public GameSystemParserException(string message)
            : base(message)
        {
        }
    }
}
