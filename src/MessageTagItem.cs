/*
 * Tag list item that tracks its own press state and reveals its BtnDelete child after a long hold.
 * The isSelect setter shows or hides the SpriteSelect child to match. InitItem reads stored
 * selectTags entries and calls SetSelect for each one matching this message id and tag.
 */
using TinyFrameWork;
using UnityEngine;

public class MessageTagItem : UIListItem
{
    GameObject buttonTag;
    bool isPressed = false;
    bool _isSelect = false;
    public bool isSelect
    {
        get { return _isSelect; }
        set
        {
            _isSelect = value;
            if (value)
            {
                GameUtility.FindDeepChild(gameObject, "SpriteSelect").gameObject.SetActive(true);
            }
            else
            {
                GameUtility.FindDeepChild(gameObject, "SpriteSelect").gameObject.SetActive(false);
            }

        }
    }
    void Start()
    {
        UIEventListener.Get(gameObject).onPress = delegate (GameObject o, bool isPress)
          {
              isPressed = isPress;
          };


    }
    float time = 0f;
    // Update is called once per frame
    void Update()
    {
        if (isPressed)
        {
            // The timer adds frame time only while pressed. At 60 fps it gains about 0.0167 per
            // frame, so BtnDelete appears after roughly 90 frames. Releasing resets the timer but
            // leaves the button shown.
            if (time < 1.5f)
            {
                time += Time.deltaTime;
            }
            else
            {
                GameUtility.FindDeepChild(gameObject, "BtnDelete").gameObject.SetActive(true);
            }
        }
        else
        {
            time = 0f;
        }
    }

    void OnTagClick(GameObject o)
    {
        isSelect = true;
    }

    public void InitItem(string tag, string msgId) {
        string[] _tagArr = PlayerPrefsX.GetStringArray("selectTags", '|');
        foreach (string _item in _tagArr) {
            // The id is the text before the first '-' and the tag is the text between the first
            // and second '_'. For example, "7-x_red" gives id 7 and tag red. An entry with no '_'
            // throws an IndexOutOfRangeException here.
            string msgId_item = _item.Split('-')[0];
            string tag_item = _item.Split('_')[1];
            if (msgId_item == msgId && tag == tag_item)
            {
                SetSelect();
            }
        }

    }

    public void SetSelect() {

    }
}
