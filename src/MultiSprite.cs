/*
 * Swaps an NGUI sprite's name, position, scale and size per language. Each instance subscribes in
 * Start to a static refresh event, and Refresh re-applies the matching entry on every live
 * instance. The entry is the element of spriteDatas whose language equals ConfigData.LANGUAGE,
 * with no default entry.
 */
using UnityEngine;
using System;

public class MultiSprite : MonoBehaviour {

    public delegate void RefreshHandler();
    public static event RefreshHandler refresh;

    public MultiSpriteData[] spriteDatas;

    private UISprite _sprite;

    void OnEnable()
    {
        _sprite = this.gameObject.GetComponent<UISprite>();
    }

    // Use this for initialization
    void Start ()
    {
        refresh += MultiSprite_refresh;
        _OnLocalize();
    }


    void OnDestroy()
    {
        refresh -= MultiSprite_refresh;
    }

    public static void Refresh()
    {
        if (refresh != null)
        {
            refresh.Invoke();
        }
    }

    void MultiSprite_refresh()
    {
        _OnLocalize();
    }

    void _OnLocalize()
    {
        MultiSpriteData data = null;

        if (spriteDatas != null)
        {
            data = Array.Find(spriteDatas, it => it.language == ConfigData.LANGUAGE);
        }
        UpdateSprite(data);
    }

    public void UpdateSprite(MultiSpriteData data)
    {
        _sprite.spriteName = data.spriteName;
        this.transform.localPosition = data.localPosition;
        this.transform.localScale = data.localScale;
        // Sizes are truncated to int, so 120.7 becomes 120.
        _sprite.width = (int)data.spriteSize.x;
        _sprite.height = (int)data.spriteSize.y;
    }
}

[Serializable]
public class MultiSpriteData
{
    public string spriteName;

    public Vector3 localPosition;

    public Vector2 spriteSize;

    public Language language = Language.ZH_CN;

    public Vector3 localScale = Vector3.one;
}
