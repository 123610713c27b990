/// <summary>
/// Where the client takes its assets from: Resources directly (LocalPath), asset bundles in a local
/// folder (LocalBundlePath), or asset bundles downloaded from the resource URL (RemotePath).
/// </summary>
public enum UseFilePath
{
    LocalPath,
    LocalBundlePath,
    RemotePath
}
