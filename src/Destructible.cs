using UnityEngine;

/// <summary>
/// A scene object that breaks when its health runs out.
/// </summary>
public class Destructible : MonoBehaviour
{
    public float health = 100f;

    public void Damage(float damage)
    {
        health -= damage;
        if (health <= 0)
            Destroy(gameObject);
    }
}
