/*
 * Language record read from or written to XML under a language root element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LanguageSpace
{
    [XmlRoot("language")]
    public struct Language
    {
        [XmlElement("ID")] 
        public Int32 ID;

        /// <summary>
        /// Each repeated FileName element maps to one list entry.
        /// </summary>
        [XmlElement("FileName")]
        public List<string> filename;

        [XmlElement("Name")] 
        public string name;
    }
}
