/*
 * Sizes the attached UISprite to its pixel-perfect dimensions on Awake.
 */
using UnityEngine;

public class AdaptiveSprite : MonoBehaviour
{
    void Awake()
    {
        gameObject.GetComponent<UISprite>().MakePixelPerfect();
    }
}
