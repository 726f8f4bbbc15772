/*
 * Loops the alpha of an attached Image or SpriteRenderer between MinFadeLimit and 1. Each Update
 * reads the colour from the renderer that CurrentRendererType selects, changes only its alpha,
 * then writes the colour back to that same renderer.
 */
using UnityEngine;
using UnityEngine.UI;


public class DynamicFadeObject : MonoBehaviour {

    public RendererType CurrentRendererType;
    public enum RendererType { SprRenderer, ImageRenderer}

    private Image imageRenderer;
    private SpriteRenderer sprRenderer;
    public float MinFadeLimit;
    private float FadeCounter;

    private bool FadeIn, FadeOut;
	void Start () {
        FadeOut = true;
        FadeIn = false;
	}
	
	void Update () {
        if (CurrentRendererType == RendererType.ImageRenderer)
        {
            imageRenderer = gameObject.GetComponent<Image>();
        }
        else if (CurrentRendererType == RendererType.SprRenderer)
        {
            sprRenderer = gameObject.GetComponent<SpriteRenderer>();
        }
        Color g = CurrentRendererType == RendererType.ImageRenderer ? imageRenderer.color : sprRenderer.color;
        // Alpha changes at a tenth of frame time, so fading from 1 down to a MinFadeLimit of 0.5
        // takes about 5 seconds.
        float deltaTime = Time.deltaTime / 10f;
        if (FadeOut)
        {
            g.a -= (deltaTime);
            if (g.a <= MinFadeLimit)
            {
                FadeOut = false;
                FadeIn = true;
            }
        }
        // This is checked after FadeOut, so on the frame that turns the fade around, the step just
        // taken off is added straight back.
        if (FadeIn)
        {
            g.a += (deltaTime);
            if (g.a >= 1)
            {
                FadeOut = true;
                FadeIn = false;
            }
        }

        if (CurrentRendererType == RendererType.ImageRenderer)
        {
            imageRenderer.color = g;
        }
        else if (CurrentRendererType == RendererType.SprRenderer)
        {
            sprRenderer.color = g;
        }
	}
}
