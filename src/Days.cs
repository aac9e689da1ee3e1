/*
 * Snapshots every installed font family name into a list at construction and walks it as a string
 * enumerator; the indexer reads that list directly, independent of the enumeration position.
 */
namespace DfdIO
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Printing;

    public class Days : IEnumerator
    {
        IEnumerator enumRator;
        ArrayList Entries = new ArrayList();

        public Days()
        {
            foreach (FontFamily family in FontFamily.Families)
            {
                Entries.Add(family.Name);
            }

            // The enumerator is taken only after the list is filled, because changing Entries
            // later would invalidate it.
            enumRator = Entries.GetEnumerator();
        }

        public string Current => enumRator.Current.ToString();

        object IEnumerator.Current => enumRator.Current;

        /// <summary>
        /// The font family name at index.
        /// </summary>
        public string this[int index] => Entries[index].ToString();

        public void Dispose()
        {
        }

        public bool MoveNext()
        {
            return enumRator.MoveNext();
        }

        public void Reset()
        {
            // Rewinds to before the first name, so MoveNext must be called again before Current is
            // read.
            enumRator.Reset();
        }
    }
}
