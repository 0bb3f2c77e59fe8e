using UnityEngine;

public class UvUtility
{
	public UvUtility()
	{
	}

	/// <summary>
	/// atlasSize is cells per side, not pixels. Example: atlasSize 16, column 3, row 2 gives u' =
	/// u*0.0625 + 0.1875 and v' = v*0.0625 + 0.125. Row 0 is the bottom row.
	/// </summary>
	public static void FitSingleTextureToAtlas(Mesh mesh, int atlasSize, int column, int row)
	{
		// UV of a single texture (single frame from atlas).
		Vector2[] originalUVs = mesh.uv;
		int uvCount = originalUVs.Length;
		Vector2[] updatedUVs = new Vector2[uvCount];

		// Texture size on atlas. i.e. Atlas is 1024x1024 with 16 rows/columns: square = 1024/16 = 64.
		float square = 1f / (float)atlasSize;
		for(int i = 0; i < uvCount; i++)
		{
			updatedUVs[i] = new Vector2(originalUVs[i].x * square, originalUVs[i].y * square);

			// Adjust texture position on atlas.
			float offset_x = (float)column * square;
			float offset_y = (float)row * square;
			updatedUVs[i].x += offset_x;
			updatedUVs[i].y += offset_y;
		}
		mesh.uv = updatedUVs;
	}
}
