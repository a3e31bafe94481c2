using UnityEngine;

/// <summary>
/// A spot of a mission task that the Chicken walks to.
/// </summary>
public class ChickenPlace : MonoBehaviour
{
}
