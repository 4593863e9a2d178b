// Stand-in for Unity's Post-processing Stack v1 (UnityEngine.PostProcessing.GraphicsUtils): only Destroy.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (Application.isPlaying) Object.Destroy(obj); else Object.DestroyImmediate(obj);
        }
    }
}
