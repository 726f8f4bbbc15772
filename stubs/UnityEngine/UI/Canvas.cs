// Stand-in for the Unity engine (UnityEngine.UIModule): Canvas, a Behaviour whose enabled says whether its UI is shown.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}
}
