/// <summary>
/// Difficulty modes in play order. The names are the folders of the level resources ("Hard/7"), and
/// the default numbering matters: Easy is 0.
/// </summary>
public enum EMode
{
    Easy,
    Normal,
    Hard,
    VeryHard,
    Hell
}
