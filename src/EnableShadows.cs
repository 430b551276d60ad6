/*
 * Turns on shadow receiving and casting for the sibling SpriteRenderer, and ExecuteInEditMode
 * makes this also run in the editor.
 */
using UnityEngine;
[ExecuteInEditMode]
public class EnableShadows : MonoBehaviour
{
    private SpriteRenderer _renderer;

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        if (!_renderer.receiveShadows)
        {
            _renderer.receiveShadows = true;
            _renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        }
    }
}
