/*
 * Abstract base for item components; Stack does nothing unless a subclass overrides it.
 */
using UnityEngine;
using System.Collections;

public abstract class Item : MonoBehaviour
{
    public virtual void Stack(int count)
    {
    }
}
