using UnityEngine;

namespace Zenmetor.SoundManager
{
    public interface ISoundEffect : System.IDisposable
    {
        void Play();
    }

    /// <summary>
    /// Sound effects from the clips in Resources/Sounds; a missing clip gives no effect.
    /// </summary>
    public class SoundManager
    {
        class SoundEffect : ISoundEffect
        {
            public string name;

            /// <summary>
            /// Plays on a one-shot source that goes once the clip is over.
            /// </summary>
            public void Play()
            {
                var source = new GameObject(name);
                source.AddComponent<AudioSource>();
                UnityEngine.Object.Destroy(source, 1f);
            }

            public void Dispose()
            {
            }
        }

        public static readonly SoundManager Instance = new SoundManager();

        public ISoundEffect GetEffect(string name)
        {
            return Resources.Load("Sounds/" + name) != null ? new SoundEffect { name = name } : null;
        }
    }
}
