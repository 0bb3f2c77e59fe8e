// Stand-ins for the Unity engine's Mesh and MeshFilter: meshes keep their vertex and UV arrays (nothing is drawn).
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.vertices = (Vector3[])vertices.Clone();
			m.uv = (Vector2[])uv.Clone();
			m.triangles = (int[])triangles.Clone();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		MeshFilter m_Owner;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owner = null; } }

		/// <summary>This filter's own mesh: the shared mesh is copied on first access (so copies of a prefab edit UVs separately).</summary>
		public Mesh mesh
		{
			get
			{
				if ((object)m_Owner != this && (object)m_Mesh != null)
				{
					m_Mesh = m_Mesh.Copy();
					m_Owner = this;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owner = this; }
		}
	}
}
