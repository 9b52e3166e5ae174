using UnityEngine;

namespace TinyFrameWork
{
    /// <summary>
    /// Makes the dimmed backdrop a popup panel shows behind itself. The phone blurred a capture of
    /// the screen; with no renderer to capture here, the backdrop is a plain dimmed texture of
    /// the screen's proportions.
    /// </summary>
    public class BlurTextureMaker
    {
        static readonly BlurTextureMaker instance = new BlurTextureMaker();

        /// <summary>How much smaller than the screen the backdrop is drawn, as a blur would be.</summary>
        const int Downsample = 8;

        Texture2D backdrop;

        public static BlurTextureMaker Instance
        {
            get { return instance; }
        }

        /// <summary>Puts the backdrop on tex (nothing when tex is missing).</summary>
        public void MakeBlurBG(UITexture tex)
        {
            if (tex == null)
            {
                return;
            }
            int width = Mathf.Max(1, Screen.width / Downsample);
            int height = Mathf.Max(1, Screen.height / Downsample);
            if (backdrop == null || backdrop.width != width || backdrop.height != height)
            {
                backdrop = new Texture2D(width, height);
                Color32[] pixels = new Color32[width * height];
                Color32 dim = new Color32(0, 0, 0, 128);
                for (int i = 0; i < pixels.Length; i++)
                {
                    pixels[i] = dim;
                }
                backdrop.SetPixels32(pixels);
                backdrop.Apply();
                backdrop.name = "BlurBG";
            }
            tex.mainTexture = backdrop;
        }
    }
}
