// Stand-ins for the Unity engine's Renderer, MeshRenderer and Material: they hold materials and the enabled flag (nothing is drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] m_Materials = new Material[1];

		public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { SetFirst(value); } }
		public Material material { get { return sharedMaterial; } set { SetFirst(value); } }
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }

		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0)
				m_Materials = new Material[1];
			m_Materials[0] = m;
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
	}
}
