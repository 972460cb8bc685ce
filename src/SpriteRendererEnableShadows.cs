/*
 * Makes this object's renderer cast and receive shadows, set once at start.
 */
using UnityEngine;

public class SpriteRendererEnableShadows : MonoBehaviour
{

	void Start ()
    {
        GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
        GetComponent<Renderer>().receiveShadows  = true;
	}
}
