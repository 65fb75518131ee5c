/*
 * Builds a flat grid mesh of width by height vertices in the XZ plane, centered on the origin,
 * with one unit between vertices. GenerateTerrainMesh fills a MeshData sized for that grid row by
 * row, adding two triangles per cell through AddTriangle, and CreateMesh turns the arrays into a
 * Unity Mesh with recalculated normals.
 */
using UnityEngine;

public static class MeshGenerator
{
    public static MeshData GenerateTerrainMesh(int meshWidth, int meshHeight)
    {
        int width = meshWidth;
        int height = meshHeight;
        // With width 5, topLeftX is -2, so x runs from -2 to 2; z starts positive and falls as y
        // grows.
        float topLeftX = (width - 1) / -2f;//Centers mesh
        float topLeftZ = (height - 1) / 2f;
        MeshData meshData = new MeshData(width, height);

        int vertexIndex = 0;

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                //Generate Vertex
                meshData.Vertices[vertexIndex] = new Vector3(topLeftX + x, 0f, topLeftZ - y);
                meshData.UVs[vertexIndex] = new Vector2(x / (float)width, y / (float)height);

                //Generate Triangles
                if (x < width - 1 && y < height - 1)
                {
					meshData.AddTriangle(vertexIndex, vertexIndex + 1, vertexIndex + width + 1);
					meshData.AddTriangle(vertexIndex + width + 1, vertexIndex + width, vertexIndex);
                }

                vertexIndex++;
            }
        }

        return meshData;
    }
}

public class MeshData
{
	public Vector3[] Vertices;
	public int[] Triangles;
	public Vector2[] UVs;

    /// <summary>
    /// Next free slot in Triangles; each AddTriangle advances it by 3.
    /// </summary>
    private int triangleIndex;

    public MeshData(int meshWidth, int meshHeight)
    {
		this.Vertices = new Vector3[meshWidth * meshHeight];
		// Six indices per cell: a 3 by 3 grid has 4 cells and 24 indices.
		this.Triangles = new int[(meshWidth - 1) * (meshHeight - 1) * 6];
		this.UVs = new Vector2[meshWidth * meshHeight];
    }

    public void AddTriangle(int a, int b, int c)
    {
		this.Triangles[triangleIndex] = a;
		this.Triangles[triangleIndex + 1] = b;
		this.Triangles[triangleIndex + 2] = c;
        triangleIndex += 3;
    }

    public Mesh CreateMesh()
    {
        Mesh mesh = new Mesh
        {
			vertices = this.Vertices,
			triangles = this.Triangles,
			uv = this.UVs
        };
        mesh.RecalculateNormals();
        return mesh;
    }
}
