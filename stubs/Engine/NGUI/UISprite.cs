// Stand-in for NGUI's UISprite (a widget showing one sprite of an atlas, by name) and for the
// app's add-on UISprite_shader (a sprite that a shader can grey out). There is no atlas art here:
// the sprite is its name.
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName { get; set; } = "";

    /// <summary>
    /// A sprite with a name is put on whole pixels (UIWidget); the atlas gives no pixel size here,
    /// so the widget keeps its size.
    /// </summary>
    public override void MakePixelPerfect()
    {
        if (!string.IsNullOrEmpty(spriteName))
        {
            base.MakePixelPerfect();
        }
    }

    protected internal override string Describe()
    {
        if (!enabled || string.IsNullOrEmpty(spriteName))
        {
            return null;
        }
        return "sprite=" + spriteName;
    }
}

/// <summary>
/// Not stock NGUI: the app's sprite whose shader draws it grey while a button is off. The grey
/// state is kept as a flag.
/// </summary>
public class UISprite_shader : UISprite
{
    bool mGrey;

    /// <summary>True draws the sprite in colour, false greys it.</summary>
    public void SetEnabled(bool enabled)
    {
        mGrey = !enabled;
    }

    protected internal override string Describe()
    {
        string d = base.Describe();
        return mGrey ? (d == null ? "grey" : d + " grey") : d;
    }
}
