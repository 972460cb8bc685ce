using UnityEngine;

public class SpriteProgressBarController : MonoBehaviour
{
    private Material barMaterial;

    private float fillValue;

    private float origFillValue;

    private void OnEnable()
    {
        this.barMaterial = GetComponent<Renderer>().material;
        // Saves the fill at enable time so OnDisable can restore it.
        this.origFillValue = GetComponent<Renderer>().material.GetFloat("_Fill");
    }

    private void OnDisable()
    {
        // Puts back the "_Fill" value saved in OnEnable.
        this.barMaterial.SetFloat("_Fill", this.origFillValue);
    }

    public void SetValue(float newVal)
    {
        // Turns a 0–100 percentage into the clamped 0–1 "_Fill" value: 40 gives 0.4, 150 gives 1.
        GetComponent<Renderer>().material.SetFloat("_Fill", Mathf.Clamp(newVal / 100f, 0f, 1f));
    }
}
