/// <summary>
/// Named layer numbers: ragdoll is layer 9, dynamic is 10.
/// </summary>
public static class Const
{
    public const int LayerRagdoll = 9;
    public const int LayerDynamic = 10;
}
