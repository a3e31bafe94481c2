// Stand-in for the Unity engine (not the real engine): the built-in components and assets the game's
// files name. Nothing is drawn or simulated; they hold what the game sets and reads. The Animator's
// states follow its parameters as its placeholder controller says, and LightmapSettings holds baked
// light probes that its caller sets.
using System.Collections.Generic;
using System.Linq;
namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class PhysicMaterial : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material(null);
    }

    public class MeshRenderer : Renderer { }
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
    }
    public class Collider : Component { }
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CharacterController : Collider { }
    public class Joint : Component { }
    public class FixedJoint : Joint { }
    public class ParticleSystem : Component { }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public float dopplerLevel = 1f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float pitch = 1f;
        public float panLevel = 1f;
        public int priority = 128;
    }

    public struct AnimatorStateInfo
    {
        public int nameHash;
    }

    public struct AnimatorTransitionInfo
    {
        public int userNameHash;
    }

    /// <summary>
    /// Its controller is a placeholder in Resources: lines "layer parameter value state", the first
    /// line of a layer whose parameter has that value giving the layer's current state.
    /// </summary>
    public class Animator : Behaviour
    {
        public string controller;
        readonly Dictionary<int, float> _parameters = new Dictionary<int, float>();
        string[][] _rules;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (var ch in name) hash = (hash ^ ch) * 16777619;
                return hash;
            }
        }

        public void SetInteger(int id, int value) => _parameters[id] = value;
        public void SetFloat(int id, float value) => _parameters[id] = value;
        public void SetBool(int id, bool value) => _parameters[id] = value ? 1 : 0;
        public float GetFloat(int id) => _parameters.TryGetValue(id, out var v) ? v : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            _rules ??= (Resources.Load<TextAsset>(controller)?.text ?? "").Split('\n').Select(l => l.Trim().Split(' ')).Where(r => r.Length == 4).ToArray();
            var rule = _rules.FirstOrDefault(r => r[0] == layerIndex.ToString() && GetFloat(StringToHash(r[1])) == float.Parse(r[2]));
            return new AnimatorStateInfo { nameHash = rule == null ? 0 : StringToHash(rule[3]) };
        }
    }

    public class LightProbes : Object
    {
        public Vector3[] positions = new Vector3[0];
        /// <summary>27 a probe: nine coefficients, each with three colour channels.</summary>
        public float[] coefficients = new float[0];

        /// <summary>Weighs the probes by inverse squared distance; a probe at the position is taken as it is.</summary>
        public void GetInterpolatedLightProbe(Vector3 position, Renderer renderer, float[] coefficients)
        {
            var weights = positions.Select(p => Vector3.Distance(p, position)).Select(d => d < 1e-5f ? float.MaxValue : 1f / (d * d)).ToArray();
            if (weights.Contains(float.MaxValue)) weights = weights.Select(w => w == float.MaxValue ? 1f : 0f).ToArray();
            var total = weights.Sum();
            for (int k = 0; k < 27; k++)
                coefficients[k] = Enumerable.Range(0, positions.Length).Sum(i => weights[i] * this.coefficients[i * 27 + k]) / total;
        }
    }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes = new LightProbes();
    }
}
