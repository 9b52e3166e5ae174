/*
 * Window context data holding download URL, update content, md5 and size strings.
 */
using UnityEngine;
using TinyFrameWork;

public class ContextDownload : BaseWindowContextData
{
    public string downloadUrl { get; set; }

    public string updateContent { get; set; }

    public string md5 { get; set; }

    public string size { get; set; }
}
