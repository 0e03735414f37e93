/// <summary>
/// A region's box in texture pixels, origin bottom-left, end exclusive.
/// </summary>
public class MinMaxPoint
{
    public int startX;
    public int startY;
    public int endX;
    public int endY;
}
