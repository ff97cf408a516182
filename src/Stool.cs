/*
 * A clickable stool that tints its material while it is the most recently clicked one. The static
 * lastClicked is shared by all stools, so clicking one clears the highlight on the previous one.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(Collider))]
public class Stool : InitMonoBehaviour
{
    public static Stool lastClicked = null;
    [SerializeField] private Vector3 Anchor;
    [SerializeField] private Color HighlightColor;
    [SerializeField] [HideInInspector] private Gallery Gallery;
    [HideInInspector] public new Collider collider;
    private Material mat;
    private Color DefaultColor;

    /// <summary>
    /// Anchor is added as a world-space offset, ignoring rotation and scale.
    /// </summary>
    public Vector3 WorldAnchorPos { get { return transform.position + Anchor; } }

    void Awake()
    {
        // Renderer.material gives this stool its own material instance, so tinting it does not
        // change other stools.
        mat = GetComponent<Renderer>().material;
        DefaultColor = mat.color;
    }

    public void SetHighlight(bool value)
    {
        mat.color = value ? HighlightColor : DefaultColor;
    }

    void OnMouseUpAsButton()
    {
        if (lastClicked) lastClicked.SetHighlight(false);
        lastClicked = this;
        SetHighlight(true);
    }
}
