/*
 * Laser holds a barrel transform and a MeshRenderer added by CreateLaser, hidden at first unless
 * always visible; UpdateLaser then shows it while visible is true.
 */
using UnityEngine;

/// <summary>
/// Aiming lasers: a renderer at a barrel, shown while aiming.
/// </summary>
public static class Visual
{
    public class Laser
    {
        public Transform barrel;
        public Renderer renderer;
        public bool alwaysVisible;
    }

    public static Laser CreateLaser(GameObject go, Color color, bool alwaysVisible = false)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.material.color = color;
        renderer.enabled = alwaysVisible;
        return new Laser { barrel = go.transform, renderer = renderer, alwaysVisible = alwaysVisible };
    }

    public static void UpdateLaser(Laser laser, bool visible, float progress, Vector3 to)
    {
        // An always-visible laser stays enabled even when visible is false.
        laser.renderer.enabled = visible || laser.alwaysVisible;
    }
}
