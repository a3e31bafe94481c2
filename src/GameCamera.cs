using UnityEngine;

/// <summary>
/// The scene camera: explosions shake it, less with distance, and the shake dies down.
/// </summary>
public class GameCamera : MonoBehaviour
{
    public float shake;

    public void OnExplosion(Vector3 position, float scale = 1f)
    {
        shake += scale / (1f + Vector3.Distance(position, transform.position) / 10f);
    }

    void Update()
    {
        shake = Mathf.Max(0, shake - Time.deltaTime);
    }
}
