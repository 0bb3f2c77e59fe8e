// Stand-ins for the Unity engine's Mesh and MeshFilter: meshes keep their UV arrays (nothing is drawn).
namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.uv = (Vector2[])uv.Clone();
			return m;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }

		/// <summary>A copy gets a mesh of its own, so copies of a prefab edit their UVs separately (the engine copies on first access).</summary>
		internal override void AfterClone()
		{
			if ((object)mesh != null)
				mesh = mesh.Copy();
		}
	}
}
