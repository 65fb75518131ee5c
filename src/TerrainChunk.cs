/*
 * Holds per-chunk tile layout data hidden from the inspector, and runs in edit mode as well as
 * play mode. At Start it logs a warning when IsCombined is still false.
 */
using System.Collections.Generic;
using UnityEngine;
using CalraNex;

[ExecuteInEditMode]
public class TerrainChunk : MonoBehaviour
{
	[HideInInspector]
	public bool IsCombined = false;

    protected MeshFilter meshFilter;

	[HideInInspector]
	public Int2 TilesPerChunk;
	[HideInInspector]
	public Vector3 TileScale;
	[HideInInspector]
	public List<GameObject> TilePrefabs = new List<GameObject>();
	[HideInInspector]
	public List<float> TileRotations = new List<float>();

	public MeshFilter MeshFilter
	{
		get
		{
            // Looked up lazily and cached; setting null makes the next get look the component up
            // again.
            if (meshFilter == null)
            {
                meshFilter = this.GetComponent<MeshFilter>();
			}

			return meshFilter;
		}
		set
		{
			this.meshFilter = value;
		}
	}

	protected Color gridColor = Color.black;

	void Start()
	{
		if(!IsCombined)
		{
			Debug.LogWarning("Terrain Chunk is uncombined! For performance reasons it needs to be combined beforehand in the Terrain Editor.");
		}
	}
}
