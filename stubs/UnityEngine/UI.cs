// Stand-in for the Unity engine's UnityEngine.UI namespace: two scripts import it and use none of
// its types, so it holds only this marker.
namespace UnityEngine.UI
{
    internal static class Namespace
    {
    }
}
