/*
 * Each list item shows one page of pictures. Awake collects the UITexture children of "picGrid" up
 * to the page size, and UpdateItem fills them from GameData.picDic for this item's index. Clicking
 * a picture clones its object and sends the clone as a "PicPreview" command.
 */
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;

namespace TinyFrameWork
{
    public class PictureItem : UIListItem
    {

        List<UITexture> pics = new List<UITexture>();

        void Awake()
        {
            for (var i = 0; i < GameData.PIC_PAGE_SIZE; i++)
            {
                // GetChild(i) takes the grid's children in order, so "picGrid" must hold at least
                // PIC_PAGE_SIZE children or the lookup fails.
                var picTransform = GameUtility.FindDeepChild(gameObject, "picGrid").GetChild(i);
                pics.Add(picTransform.GetComponent<UITexture>());
                // The slot number is stored as the object name because CheckPic parses it back
                // with int.Parse, so renaming these objects breaks the click lookup.
                picTransform.gameObject.name = "" + i;
                UIEventListener.Get(picTransform.gameObject).onClick = CheckPic;
            }
        }

        void CheckPic(GameObject o)
        {
            Debuger.Log("check pic"+o.name);
            var num = int.Parse(o.name);
            // The message body is the new copy, not the grid's own texture object.
            var aim = GameObject.Instantiate(pics[num].gameObject);
            Facade.Instance.SendMessageCommand("PicPreview", aim);
        }

        /// <summary>
        /// 初始化方法重新定义
        /// </summary>
        public override GameObject Init(int index)
        {
            return base.Init(index);
        }

        public void UpdateItem()
        {
            // The picture list is found by this item's index, so item n shows the list stored
            // under key n.
            var picList = GameData.picDic[index];
            for (var i = 0; i < GameData.PIC_PAGE_SIZE; i++)
            {
                // If the page size were 6 and only 4 pictures exist, slots 4 and 5 are given an
                // empty string instead of a URL.
                if (i < picList.Count)
                {
                    AsyncImageDownload.Instance.SetAsyncImage(picList[i].picUrl, pics[i]);
                }
                else
                {
                    AsyncImageDownload.Instance.SetAsyncImage("", pics[i]);
                }

            }
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 点击事件定义
        /// </summary>
        public void OnBtnClick(GameObject obj)
        {
            UIRankManager.GetInstance().ShowWindow(WindowID.WindowID_Rank_Detail);
            Debuger.Log("<color=green>[##UIRank##]</color> UIRank Item clicked to show the Rank_Detail window.");
        }
    }
}
