/// <summary>
/// A terrain object placed on a map cell (id is x * map height + z).
/// </summary>
public class SceneObject
{
    public int id;
    public ModelType type;
    public string name;
    public string parentName;
    public Orientation rotate;
}
