/// <summary>
/// A character that fights from covers.
/// </summary>
public class Human : Character
{
    public Cover cover;

    public bool IsInCoverAny()
    {
        return cover;
    }
}
