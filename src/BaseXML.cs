using System.IO;
using System.Text;
using System.Xml.Serialization;

/// <summary>
/// Reads and writes a config object of type T as XML through XmlSerializer, so the [Xml…]
/// attributes on T and its members name the elements. Config classes may derive from
/// BaseXML&lt;Self&gt; to call these as their own statics (MapConfig.LoadFromText).
/// </summary>
public class BaseXML<T>
{
    private static readonly XmlSerializer mSerializer = new XmlSerializer(typeof(T));

    /// <summary>
    /// Reads the file at path.
    /// </summary>
    public static T LoadPath(string path)
    {
        using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
        {
            return (T)mSerializer.Deserialize(reader);
        }
    }

    public static T LoadFromText(string text)
    {
        using (StringReader reader = new StringReader(text))
        {
            return (T)mSerializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// Writes obj to the file at path as UTF-8, replacing the file.
    /// </summary>
    public static void Save(T obj, string path)
    {
        using (StreamWriter writer = new StreamWriter(path, false, new UTF8Encoding(false)))
        {
            mSerializer.Serialize(writer, obj);
        }
    }

    public static string SaveToString(T obj)
    {
        using (StringWriter writer = new StringWriter())
        {
            mSerializer.Serialize(writer, obj);
            return writer.ToString();
        }
    }
}
