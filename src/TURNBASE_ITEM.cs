/// <summary>
/// A turn count paired with a float value.
/// </summary>
public class TURNBASE_ITEM
{
    public int remainTurn;
    public float value;
}
