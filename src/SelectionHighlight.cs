/*
 * Switches a UI element between selected and unselected looks: a highlight object, an optional
 * extra object, an Outline, image colour and sprite, and text colours. Awake records the original
 * colours and outline size, and ToggleSelect applies or restores them. Clicks either flip the
 * state locally or go through Select, which first raises OnSelectionHighlighted so a group can
 * clear the others.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Runs Awake ahead of default-order scripts so the original colours are captured before those
/// scripts can alter them.
/// </summary>
[DefaultExecutionOrder(-1000)]
public class SelectionHighlight : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject highlight;
    [Tooltip("Optional object to enable when selected")]
    [SerializeField] private GameObject objectToEnableOnSelection;
    [Tooltip("If true the highlight will toggle the outline component of the button instead of a gameobject")]
    public bool hightlightWithOutline;
    [SerializeField] private Color outlineHighlightColor;
    [SerializeField] private int outlinehighlightSizeIncrease = 1;

    [SerializeField] private Image image;
    //Handle sprite button changes
    [SerializeField] private Sprite highlightedSprite;
    [SerializeField] private Sprite notHighlightedSprite;
    [SerializeField] private Color imageHighlightColor;

    [SerializeField] private Text text;
    [SerializeField] private TMP_Text tmp_text;
    [SerializeField] private Text[] extraText;
    [SerializeField] private Color textHighlightColor;

    [SerializeField] private bool switchOnCLick;

    public bool IsSelected { get; private set; }

    private Outline selectionOutline;
    [SerializeField]
    private MS.Utility.FxPlayer highlightFx;
    [SerializeField]
    private MS.Utility.FxPlayer unhighlightFx;
    Color outlineOriginalColor;
    Vector2 originalOutlineSize;
    Color imageOriginalColor;
    Color textOriginalColor;
    Color tmp_textOriginalColor;

    /// <summary>
    /// Carries no data; one shared instance serves every raise.
    /// </summary>
    SelectionHighlight.EventArgs eventArgs = new SelectionHighlight.EventArgs();
    public class EventArgs: System.EventArgs
    {}
    public event EventHandler OnSelectionHighlighted;
    public delegate void EventHandler(object sender, SelectionHighlight.EventArgs args);

    void Awake()
    {
        // The outline is used only if one sits on this object at Awake; otherwise the outline
        // steps in ToggleSelect are skipped.
        if (hightlightWithOutline && GetComponent<Outline>() != null)
        {
            selectionOutline = GetComponent<Outline>();
            outlineOriginalColor = selectionOutline.effectColor;
            originalOutlineSize = selectionOutline.effectDistance;
        }
        if (highlight != null) highlight.SetActive(false);
        if (image != null) imageOriginalColor = image.color;
        if (text != null) textOriginalColor = text.color;
        if (tmp_text != null) tmp_textOriginalColor = tmp_text.color;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (switchOnCLick)
        {
            // Flipping here raises no OnSelectionHighlighted, so a listening group is not told and
            // other members stay selected.
            IsSelected = !IsSelected;
            ToggleSelect(IsSelected);
        }
        else
        {
            Select();
        }
    }
    void OnDisable()
    {
        // Leaves a disabled element unselected, so it shows the plain look when enabled again.
        ToggleSelect(false);
    }
    public void Select()
    {
        // The event goes out before this element's own highlight, so a group that first clears
        // every member cannot undo this one.
        OnSelectionHighlighted?.Invoke(this, eventArgs);
        ToggleSelect(true);
    }
    public void ToggleSelect(bool toggle)
    {
        if (highlight != null) highlight.SetActive(toggle);
        IsSelected = toggle;
        if (objectToEnableOnSelection != null) objectToEnableOnSelection.SetActive(toggle);
        if (hightlightWithOutline && selectionOutline != null)
        {
            if (toggle)
            {
                selectionOutline.enabled = toggle;
                selectionOutline.effectColor = outlineHighlightColor;
                // Grows from the size seen at Awake, so repeated calls do not keep growing it.
                Vector2 distance = originalOutlineSize;
                // For example, an original distance of (2, 2) with an increase of 1 becomes (3,
                // 3).
                distance.x += outlinehighlightSizeIncrease;
                distance.y += outlinehighlightSizeIncrease;
                selectionOutline.effectDistance = distance;
            }
            else
            {
                selectionOutline.enabled = toggle;
                selectionOutline.effectColor = outlineOriginalColor;
                selectionOutline.effectDistance = originalOutlineSize;
            }
        }


        if (toggle)
        {
            if (image != null) image.color = imageHighlightColor;
            // Sprites swap only when one is assigned; leaving both empty keeps the image's current
            // sprite.
            if (highlightedSprite != null)
                image.sprite = highlightedSprite;

            if (text != null) text.color = textHighlightColor;
            if(tmp_text != null) tmp_text.color = textHighlightColor;
            
            for (int i = 0; i < extraText.Length; i++)
            {
                extraText[i].color = textHighlightColor;
            }
            highlightFx.Play();
        }
        else
        {
            if (image != null) image.color = imageOriginalColor;
            if (text != null) text.color = textOriginalColor;
            if(tmp_text != null) tmp_text.color = tmp_textOriginalColor;
            if (notHighlightedSprite != null)
                image.sprite = notHighlightedSprite;

            for (int i = 0; i < extraText.Length; i++)
            {
                // Extra texts return to the colour captured from the main text, not their own.
                extraText[i].color = textOriginalColor;
            }
            unhighlightFx.Play();
        }
    }
}
