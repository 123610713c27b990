/// <summary>
/// Describes a scene by ID, name, level name and config file, and ToString joins all four into one
/// labelled string.
/// </summary>
public class Data_SceneModel 
{
    public int ID { get; set;}
    public string Name { get; set;}
    public string LevelName { get; set;}
    public string ConfigFile { get; set;}

    public override string ToString()
    {
        return "Data_SceneModel ID:" + this.ID + " Name:" + Name + " LevelName:" + LevelName + " ConfigFile:" + ConfigFile;
    }
}
