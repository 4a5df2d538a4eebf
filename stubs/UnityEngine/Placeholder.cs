// Stand-in for the Unity engine (namespace UnityEngine): see README.md.
namespace UnityEngine
{
}
