// Stand-ins for the Unity engine's Renderer, MeshRenderer and Material: a renderer holds its material (nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material sharedMaterial { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object { }
}
