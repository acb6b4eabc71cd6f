/*
 * A list of entries with lookups by name and by category, and a copy. The indexer gives the first
 * entry whose Name matches, or null. The two Get methods return a new collection holding every
 * match as the same entry objects, or an empty collection when nothing matches. Copy builds a new
 * collection from each entry's own Copy.
 */
using System.Collections.Generic;
using ArmyBodger.Core.Utilities;

namespace ArmyBodger.Core
{
    public class EntryCollection : List<Entry>
    {
        public Entry this[string name]
        {
            get
            {
                // The comparison is an exact, case-sensitive string match, as in the other lookups
                // here.
                foreach (Entry entry in this)
                {
                    if (entry.Name == name)
                    {
                        return entry;
                    }
                }
                return null;
            }
        }

        public EntryCollection GetEntriesByName(string name)
        {
            EntryCollection output = new EntryCollection();

            foreach (Entry entry in this)
            {
                if (entry.Name == name)
                {
                    output.Add(entry);
                }
            }

            return output;
        }

        public EntryCollection GetEntriesByCategory(string category)
        {
            EntryCollection output = new EntryCollection();

            foreach (Entry entry in this)
            {
                if (entry.Category == category)
                {
                    output.Add(entry);
                }
            }

            return output;
        }

        public EntryCollection Copy()
        {
            return Copy(this);
        }

        public static EntryCollection Copy(EntryCollection source)
        {
            EntryCollection output = new EntryCollection();

            foreach (Entry entry in source)
            {
                output.Add(entry.Copy());
            }

            return output;
        }


    }
}
