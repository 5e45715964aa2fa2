/// <summary>
/// Settings that last across scene loads. Level is the level being played.
/// </summary>
public class Preferences
{
    public static readonly Preferences Instance = new Preferences();

    public int Level;
}
