// Stand-in for NGUI's UISpriteAnimation: plays the atlas sprites whose names start with
// namePrefix on the UISprite of its object, framesPerSecond frames a second of the player's
// clock, once or in a loop.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    /// <summary>
    /// There is no atlas here to list the sprites that start with the prefix, so every animation
    /// has this many frames, named prefix + 1 .. prefix + 8 (a fixed choice of the stand-in).
    /// </summary>
    public const int FrameCount = 8;

    string mPrefix = "";
    int mFPS = 30;
    bool mLoop = true;
    bool mActive = true;
    int mIndex;
    float mDelta;

    public int framesPerSecond
    {
        get { return mFPS; }
        set { mFPS = value; }
    }

    public string namePrefix
    {
        get { return mPrefix; }
        set { mPrefix = value ?? ""; }
    }

    public bool loop
    {
        get { return mLoop; }
        set { mLoop = value; }
    }

    /// <summary>Whether it is playing; an animation that does not loop stops after its last frame.</summary>
    public bool isPlaying
    {
        get { return enabled && mActive; }
    }

    /// <summary>Starts again from the first frame.</summary>
    public void ResetToBeginning()
    {
        mActive = true;
        mIndex = 0;
        mDelta = 0;
        ShowFrame();
    }

    void Start()
    {
        ShowFrame();
    }

    void Update()
    {
        if (!mActive || mFPS <= 0)
        {
            return;
        }
        mDelta += Time.deltaTime;
        float rate = 1f / mFPS;
        while (mActive && mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= FrameCount)
            {
                mIndex = 0;
                mActive = mLoop;
            }
            if (mActive)
            {
                ShowFrame();
            }
        }
    }

    void ShowFrame()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null && mPrefix.Length > 0)
        {
            sprite.spriteName = mPrefix + (mIndex + 1);
        }
    }

    protected internal override string Describe()
    {
        return isPlaying && mPrefix.Length > 0 ? "anim=" + mPrefix : null;
    }
}
