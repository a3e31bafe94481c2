/// <summary>
/// A cover that characters fight from; fire wears it down.
/// </summary>
public class Cover : Destructible
{
}
