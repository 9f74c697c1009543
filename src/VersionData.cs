/// <summary>
/// Holds the version and download link parsed from the version JSON.
/// </summary>
public class VersionData
{
    public string version;
    public string downloadUrl;
}
