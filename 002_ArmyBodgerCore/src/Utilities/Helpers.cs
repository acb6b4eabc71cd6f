/*
 * Uppercases the first character, turning "multiply" into "Multiply"; an empty string throws.
 */
using System;

namespace ArmyBodger.Core.Utilities
{
    public static class Helpers
    {
        public static string ConvertToSentenceCase(this string source)
        {
            return source.Substring(0, 1).ToUpper() + source.Substring(1);
        }

    }
}
