/// <summary>
/// The screen shown, reported to the Android side.
/// </summary>
public enum TableScreenEnum
{
    HOME,
    PLAY_COLOR
}
