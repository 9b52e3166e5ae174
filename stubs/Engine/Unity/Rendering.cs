// Stand-in for Unity's Renderer (its baked-lightmap settings) and StaticBatchingUtility. Nothing
// is drawn here; the settings are kept as values.
namespace UnityEngine
{
    /// <summary>Draws an object; keeps which baked lightmap it uses and where in it.</summary>
    public class Renderer : Component
    {
        /// <summary>The lightmap slot in use; -1 when none.</summary>
        public int lightmapIndex = -1;

        /// <summary>Scale (x, y) and offset (z, w) of the object's area in its lightmap.</summary>
        public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
    }

    /// <summary>Merges static meshes for drawing.</summary>
    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Unity merges the static meshes under the root into batches for drawing; with nothing
        /// drawn here there is nothing to merge.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
        }
    }
}
