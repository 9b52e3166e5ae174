// Stand-in for NGUI's UIProgressBar: a bar filled from 0 to 1.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange list is running.</summary>
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    /// <summary>How full the bar is, from 0 to 1; a change runs onChange.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v)
            {
                return;
            }
            mValue = v;
            EventDelegate.ExecuteAs(ref current, this, onChange);
        }
    }

    protected internal override string Describe()
    {
        return "bar=" + mValue.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
