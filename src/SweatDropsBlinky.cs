/*
 * Blinks a sprite by flipping its enabled state every quarter second of game time.
 */
using UnityEngine;

public class SweatDropsBlinky : MonoBehaviour
{
    public SpriteRenderer sweatSprite;
    private float timeLastToggled = 0;

    void Update()
    {
        if (Time.time > timeLastToggled+0.25f)
        {
			sweatSprite.enabled = !sweatSprite.enabled;
            timeLastToggled = Time.time;
        }
    }
}
