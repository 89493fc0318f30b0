/// <summary>
/// Whatever the player can face on the splash and in a question: a faction or a disorder. KeyName
/// names its icons, its statistics and its analytics.
/// </summary>
public class Target
{
    private readonly string _nameKey;

    protected Target(int id, string keyName, string nameKey, string sfxPath)
    {
        Id = id;
        KeyName = keyName;
        SfxPath = sfxPath;
        _nameKey = nameKey;
    }

    public int Id { get; private set; }

    public string KeyName { get; private set; }

    /// <summary>
    /// Sound of the splash. Null plays the plain stripes sound.
    /// </summary>
    public string SfxPath { get; private set; }

    /// <summary>
    /// Read in the current language on every call, so it follows a language change.
    /// </summary>
    public string Name
    {
        get { return LangLibrary.GetText(_nameKey); }
    }
}
