// Stand-in for NGUI's UITexture: a widget that shows a whole texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }

    protected internal override string Describe()
    {
        if (!enabled)
        {
            return null;
        }
        Texture t = mainTexture;
        return t == null ? "texture=none" : "texture=" + t.width + "x" + t.height;
    }
}
