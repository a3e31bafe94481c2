using UnityEngine;

/// <summary>
/// The status text shown over a character.
/// </summary>
public class CharacterStatus : MonoBehaviour
{
    public string text;

    public void ReportQuick(string text)
    {
        this.text = text;
    }
}
