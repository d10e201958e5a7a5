// Stand-in for Unity's Timeline package (UnityEngine.Timeline, a host that is not rebuilt): the
// cutscene asset type, which the editor only names as a field type. Nothing is played.
namespace UnityEngine.Timeline
{
    public class TimelineAsset : Object
    {
    }
}
