/*
 * Scrolls the renderer's main texture offset along the enabled axes, by scrollSpeed units per
 * second counted from game start.
 */
using UnityEngine;

public class TextureScrolling : MonoBehaviour {
	public Renderer rend;
	public float scrollSpeed = 0.5f;
	public bool scrollY = true;
	public bool scrollX = true;

	//------------------------------------------
	void Start() {
		rend = GetComponent<Renderer>();
	}

	//------------------------------------------
	void Update() {
		float x = Time.time * (scrollX ? scrollSpeed : 0);
		float y = Time.time * (scrollY ? scrollSpeed : 0);
		
        rend.material.SetTextureOffset("_MainTex", new Vector2(x, y));
	}
}
