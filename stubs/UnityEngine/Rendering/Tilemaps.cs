// Stand-in for the Unity engine (UnityEngine.Tilemaps): the namespace only, which src imports without using.
namespace UnityEngine.Tilemaps
{
}
