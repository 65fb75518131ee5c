/*
 * At Start, strips rendering and collision from its GameObject by destroying its MeshRenderer,
 * that renderer's material, any Collider and the MeshFilter, leaving the object and its transform
 * in place.
 */
using UnityEngine;

namespace ElleLin
{
    public class HideInBuild : MonoBehaviour
    {
        void Start()
        {
            MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                if (meshRenderer.material != null)
                {
                    // Reading material gives the renderer's own material instance, which is
                    // destroyed explicitly before the renderer.
                    Destroy(meshRenderer.material);
                }

                Destroy(meshRenderer);
            }

            Collider characterController = gameObject.GetComponent<Collider>();
            if (characterController != null)
            {
                Destroy(characterController);
            }

            MeshFilter meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                Destroy(meshFilter);
            }
        }
    }
}
