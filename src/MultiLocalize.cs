/*
 * Applies per-language text and layout to an NGUI label. A static IOTManager passed to Init looks
 * up text by key. Each instance subscribes in Start to a static refresh event, so one Refresh call
 * re-localizes every live label. For each update it picks the LocalizeData entry for
 * ConfigData.LANGUAGE, or normal when none matches, and applies position, scale, width limit and
 * alignment.
 */
using UnityEngine;
using System;

/// <summary>
/// 本地化语言
/// </summary>

public class MultiLocalize : MonoBehaviour
{
    public delegate void RefreshHandler();
    public static event RefreshHandler refresh;

    public string key;//字典的key

    public int maxWidth = 1000;

    public MultiAlignment alignment = MultiAlignment.center;

    public LocalizeData normal;

    public LocalizeData[] special;

    private UILabel _lbl;

    private UIInput _input;

    private bool _isInited;

    private static IOTManager _OTManager;//字典对象

    public static void Init(IOTManager manager)
    {
        _OTManager = manager;
    }

    public static void Refresh()
    {
        if (refresh != null)
        {
            refresh.Invoke();
            // This command is sent only when at least one label is subscribed.
            Facade.Instance.SendMessageCommand("RefreshMultiLocalize", null);
        }
    }

    void OnEnable()
    {
        _lbl = GetComponent<UILabel>();
        if (Application.isPlaying && _lbl != null)
        {
            // Clears the text before the lookup, so a missing key or manager leaves the label
            // empty during play.
            _lbl.text = "";
        }
        _OnLocalize();
    }

    void Start()
    {
        refresh += MultiLocalize_refresh;
        _OnLocalize();
    }

    void OnDestroy()
    {
        refresh -= MultiLocalize_refresh;
    }

    void MultiLocalize_refresh()
    {
        _OnLocalize();
    }

    void _OnLocalize()
    {
        // If Init was never called or the key is empty, nothing is applied, including the layout.
        if (_OTManager != null && !string.IsNullOrEmpty(key))
        {
            _UpdateContent(_OTManager.GetOT(key));
        }
    }

    public void UpdateContent()
    {
        // Re-applies position, scale and alignment for the current language, with null as the
        // content, which keeps the text shown.
        _UpdateContent(null);
    }

    void _UpdateContent(string value)
    {
        _InitComponents();

        if (_lbl != null)
        {
            // When the label belongs to a parent UIInput, the localized string goes to its
            // defaultText instead of the label text.
            if (_input != null && _input.label == _lbl)
            {
                _input.defaultText = value ?? _input.defaultText;
            }
            else
            {
                _lbl.text = value ?? _lbl.text;
            }
            // Example: with maxWidth 300 and a label 450 wide, the label is set to shrink its
            // content and to a width of 300.
            if (_lbl.width > maxWidth)
            {
                _lbl.overflowMethod = UILabel.Overflow.ShrinkContent;
                _lbl.width = maxWidth;
            }
        }
        _AlignmentFont();
    }

    void _InitComponents()
    {
        if (!_isInited)
        {
            _lbl = GetComponent<UILabel>();
            _input = NGUITools.FindInParents<UIInput>(gameObject);
            _isInited = true;
        }
        _InitLocalizeData();
    }

    void _AlignmentFont()
    {
        switch (alignment)
        {
            case MultiAlignment.Left:
                if (_lbl != null)
                {
                    _lbl.alignment = NGUIText.Alignment.Left;
                }
                break;
            case MultiAlignment.center:
                if (_lbl != null)
                {
                    _lbl.alignment = NGUIText.Alignment.Center;
                }
                break;
            case MultiAlignment.right:
                if (_lbl != null)
                {
                    _lbl.alignment = NGUIText.Alignment.Right;
                }
                break;
        }
    }
    /// <summary>
    /// Runs on every content update and overwrites the alignment and maxWidth fields with the
    /// chosen entry's values.
    /// </summary>
    void _InitLocalizeData()
    {
        LocalizeData data = null;

        if (special != null)
        {
            data = Array.Find(special, it => it.language == ConfigData.
                LANGUAGE);
        }
        if (data == null)
        {
            data = normal;
        }
        alignment = data.alignment;
        maxWidth = data.maxWidth;
        transform.localPosition = data.localPosition;
        if (_lbl != null)
        {
            // Scale is applied only when a label exists, but position is applied in every case.
            transform.localScale = data.localScale;
        }
    }

}

[Serializable]
public class LocalizeData
{
    public Vector3 localPosition;

    public Language language = Language.ZH_CN;

    public int maxWidth = 1000;

    public MultiAlignment alignment = MultiAlignment.center;

    public Vector3 localScale = Vector3.one;
}
