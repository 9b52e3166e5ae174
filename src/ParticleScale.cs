/*
 * On Awake, scales child particle systems by ScaleSize: sets a uniform local scale, multiplies
 * enabled shape radius and start speed in place, and rescales sizes from values recorded first.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleScale : MonoBehaviour
{
    public float ScaleSize=1;
    /// <summary>
    /// Flat list per system: start size, then length and velocity scale only if it has a renderer.
    /// </summary>
    List<float> initialSizes = new List<float>();
    
    private void Awake()
    {
        var ps = gameObject.GetComponentsInChildren<ParticleSystem>();
        
        foreach (var p in ps)
        {
            initialSizes.Add(p.startSize);
            var psr = p.GetComponent<ParticleSystemRenderer>();
            
            if(!psr) continue;
            
            initialSizes.Add(psr.lengthScale);
            initialSizes.Add(psr.velocityScale);
        }

        gameObject.transform.localScale = new Vector3(ScaleSize, ScaleSize, ScaleSize);
        
        // The index advances under the same renderer check as the first loop, keeping reads
        // aligned.
        int i = 0;
        foreach (var p in ps)
        {
            var shape = p.shape;
            if (shape.enabled)
            {
                shape.radius *= ScaleSize;
            }

            p.startSize = initialSizes[i++] * ScaleSize;
            p.startSpeed*= ScaleSize;
            
            var psr = p.GetComponent<ParticleSystemRenderer>();
            
            if(!psr) continue;
            
            psr.lengthScale = initialSizes[i++] * ScaleSize;
            psr.velocityScale = initialSizes[i++] * ScaleSize;
        }
        
    }

    void Start()
    {
      
    }
}
