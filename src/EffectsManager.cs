/*
 * Plays named sounds from the sound manager, looking each name up once. Each visual effect is an
 * empty named object placed at the position and destroyed half a second later.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.SoundManager;

/// <summary>
/// The scene's sounds and short-lived effects.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    readonly Dictionary<string, ISoundEffect> _sounds = new Dictionary<string, ISoundEffect>();

    public void PlayCachedSound(string name, Vector3 position)
    {
        // A null lookup is cached as well, so that name stays silent from then on and is not
        // looked up again.
        if (!_sounds.ContainsKey(name))
            _sounds[name] = SoundManager.Instance.GetEffect(name);
        if (_sounds[name] != null)
            _sounds[name].Play();
    }

    public void OnRobotDismemberment(Vector3 position, Vector3 direction)
    {
        ShowEffect("Sparks", position);
    }

    public void ShowDynamicLightFlash(Vector3 position, GameObject source, Color color = default(Color))
    {
        ShowEffect("LightFlash", position);
    }

    static void ShowEffect(string name, Vector3 position)
    {
        Destroy(Util.MoveTo(new GameObject(name), position), 0.5f);
    }
}
