// The host example: it does Unity's part and no more. It loads the boot scene (the object with the
// start component), then steps frames, printing what Debug.Log prints.
using UnityEngine;

class Program
{
    static void Main()
    {
        new GameObject("Boot").AddComponent<Singleton>();
        Engine.Run(2f);
    }
}
