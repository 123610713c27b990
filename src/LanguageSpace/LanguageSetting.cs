using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace LanguageSpace
{
    /// <summary>
    /// The languages the game offers (read from the language list file, one Language entry each)
    /// and the string table of each language loaded so far. language is the table of the language
    /// chosen last with changeLanguage.
    /// </summary>
    public class LanguageSetting
    {
        private List<Language> mLanguages = new List<Language>();
        private Dictionary<int, LanguageTable> mTables = new Dictionary<int, LanguageTable>();
        private int mCurrentID = 0;

        public LanguageTable language
        {
            get
            {
                return GetTable(mCurrentID);
            }
        }

        /// <summary>
        /// Reads the language list: a root element holding one &lt;language&gt; element per
        /// language (ID, FileName…, Name), replacing any list read before.
        /// </summary>
        public void LoadFromXml(string text)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Language));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            mLanguages.Clear();
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("language"))
            {
                using (XmlNodeReader reader = new XmlNodeReader(node))
                {
                    mLanguages.Add((Language)serializer.Deserialize(reader));
                }
            }
        }

        /// <summary>
        /// Makes the language with this ID current and returns its string files; an unknown ID
        /// changes nothing and returns an empty list.
        /// </summary>
        public List<string> changeLanguage(int languageID)
        {
            foreach (Language lang in mLanguages)
            {
                if (lang.ID == languageID)
                {
                    mCurrentID = languageID;
                    return lang.filename != null ? new List<string>(lang.filename) : new List<string>();
                }
            }
            return new List<string>();
        }

        /// <summary>
        /// Adds the strings of one string file to the table of that language: every
        /// &lt;text key="…"&gt;string&lt;/text&gt; under the root; a key read again replaces the
        /// earlier string.
        /// </summary>
        public void LoadLanguageXMLFromTxt(int languageID, string text)
        {
            LanguageTable table = GetTable(languageID);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(text);
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("text"))
            {
                XmlAttribute key = node.Attributes["key"];
                if (key == null)
                {
                    continue;
                }
                table.strTable[key.Value] = node.InnerText;
            }
        }

        private LanguageTable GetTable(int languageID)
        {
            LanguageTable table;
            if (!mTables.TryGetValue(languageID, out table))
            {
                table = new LanguageTable();
                mTables.Add(languageID, table);
            }
            return table;
        }
    }
}
