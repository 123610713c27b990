using System.Collections.Generic;

namespace LanguageSpace
{
    /// <summary>
    /// The strings of one language by key. A key the table lacks reads as the key itself, so a
    /// missing string shows its key instead of failing.
    /// </summary>
    public class LanguageTable
    {
        public Dictionary<string, string> strTable = new Dictionary<string, string>();

        public string this[string key]
        {
            get
            {
                string value;
                if (strTable.TryGetValue(key, out value))
                {
                    return value;
                }
                return key;
            }
        }
    }
}
