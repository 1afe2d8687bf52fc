/*
 * Each frame, sets the minimum width and height of the LayoutElement on this object from another
 * RectTransform's size plus a 10-unit margin, kept between the minimums it started with and
 * maxWidth/maxHeight.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdjustLayoutWidth : MonoBehaviour
{
    [SerializeField] private RectTransform rectTransform;
    public float maxHeight;
    public float maxWidth;
    
    private LayoutElement _layoutElement;

    private LayoutElement LayoutElement
    {
        get
        {
            if (_layoutElement == null)
            {
                _layoutElement = GetComponent<LayoutElement>();
            }
            return _layoutElement;
        }
        set { _layoutElement = value; }
    }
    
    private float initialMinWidth;
    private float initialMinHeight;

    private void Awake()
    {
        // Captured once, so the minimums set in the inspector stay the lower clamp bound in every
        // later frame.
        initialMinWidth = LayoutElement.minWidth;
        initialMinHeight = LayoutElement.minHeight;
    }
    
    private void Update()
    {
        // For example, a sizeDelta.x of 200 gives 210, which a maxWidth of 180 cuts to 180; a
        // sizeDelta.x of 20 gives 30, which rises to an initial minimum of 50.
        LayoutElement.minWidth = Mathf.Clamp(rectTransform.sizeDelta.x + 10f, initialMinWidth, maxWidth);
        LayoutElement.minHeight = Mathf.Clamp(rectTransform.sizeDelta.y + 10, initialMinHeight, maxHeight);
    }
}
