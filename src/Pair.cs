/// <summary>
/// A name with a size, e.g. an asset bundle name and its relative download size.
/// </summary>
public class Pair<TName, TSize>
{
    public Pair(TName name, TSize size)
    {
        Name = name;
        Size = size;
    }

    public TName Name { get; private set; }

    public TSize Size { get; private set; }
}
