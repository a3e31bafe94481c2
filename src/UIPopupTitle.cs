/*
 * Sets its label's alpha, so the title text fades in or out.
 */
using UnityEngine;

public class UIPopupTitle : MonoBehaviour
{
    public UILabel label;

    public void SetAlpha(float alpha)
    {
        label.alpha = alpha;
    }
}
