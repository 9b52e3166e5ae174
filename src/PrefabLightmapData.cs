/*
 * On Awake this component reapplies the serialized lightmap index and scale-offset to each
 * recorded renderer, then static-batches its own hierarchy. The m_applied flag makes the work run
 * at most once per instance.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class PrefabLightmapData : MonoBehaviour
{
   public static  Dictionary<int ,bool> pList=new Dictionary<int, bool>();
    public static int lastIndex = 0;
    [System.Serializable]
    struct RendererInfo
    {
       
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }
    public string prefName = "";
    [SerializeField]
    private RendererInfo[] m_RendererInfo;
    [SerializeField]
    private Texture2D[] m_FarLightmaps;

    [SerializeField]
    private Texture2D[] m_NearLightmaps;
    [SerializeField]
    public bool m_applied;
 
   
    void Awake()
    {
        
        
        // With nothing recorded the component returns early, and m_applied stays false.
        if (m_RendererInfo == null || m_RendererInfo.Length == 0)
        {
            return;
        }
        

        ApplyLightmaps();
    }


    private void ApplyLightmaps()
    {
        if(m_applied)
        {
            return;
        }
        // Each stored index is shifted by the shared static lastIndex, so a stored 2 with
        // lastIndex 5 becomes 7.
        ApplyRendererInfo(m_RendererInfo, lastIndex);
      
        StaticBatchingUtility.Combine(this.gameObject);
        m_applied = true;



    }

    private static void ApplyRendererInfo(RendererInfo[] infos,int lightmapOffsetIndex)
    {
     
        for (int i = 0; i < infos.Length; i++)
        {
            var info = infos[i];
            info.renderer.lightmapIndex = info.lightmapIndex + lightmapOffsetIndex;
            info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;
            
        }
    }
}
