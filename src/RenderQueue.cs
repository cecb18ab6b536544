/*
 * Copies rendQ into this object's material render queue every frame while refresh is set, in edit
 * mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderQueue : MonoBehaviour {
    public int rendQ;
    public bool refresh;

    /// <summary>
    /// Caches the renderer.
    /// </summary>
    void Awake () {
        rend = GetComponent<Renderer> ();
    }

    Renderer rend;
    void ApplyRenderQueue () {
        // The first call after a missing cache only caches the renderer, and the queue is applied
        // on the next refresh.
        if (rend == null) {
            Awake ();
            return;
        }

        // Outside play mode the shared material is edited so no instance is created; in play mode
        // renderer.material gives this renderer its own copy.
        if (!Application.isPlaying) {
            rend.sharedMaterial.renderQueue = rendQ;
        } else {
            rend.material.renderQueue = rendQ;
        }

    }

    void Update () {
        if (refresh) {
            ApplyRenderQueue ();
        }
    }
}
