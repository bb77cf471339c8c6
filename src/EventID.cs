/// <summary>
/// Events passed through EventDispatcher: Start when a level is loaded and ready to play,
/// Completed when its grid is full.
/// </summary>
public enum EventID
{
    Start,
    Completed
}
