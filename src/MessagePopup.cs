/*
 * Displays a modal popup built from a list of title, message and image-url entries, with two
 * labelled buttons whose clicks run callbacks supplied to Show. Show clears old entries, moves the
 * popup to the top of its canvas and adds the new entries. It then waits for a layout rebuild,
 * saves the buttons' interactable states and stores the callbacks. Hide restores those states and
 * the labels and puts the buttons back. A button click returns the popup to its original parent
 * before running its callback. ShowAndWaitForUserAction wraps this in a coroutine that ends once
 * either button is clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MessagePopup : Singleton<MessagePopup>, IPointerClickHandler
{
    [SerializeField] private GameObject popup;
    [SerializeField] private Transform container;
    [SerializeField] private GameObject popupContent;
    [SerializeField] private GameObject raycastBlocker;
    [SerializeField] private Transform buttonsContainer;
    [SerializeField] private Transform buttonsoriginPoint;
    [SerializeField] private UnityEngine.UI.HorizontalLayoutGroup[] mainHorizontalLayoutGroups;
    [SerializeField] private UnityEngine.UI.VerticalLayoutGroup[] mainVerticalLayoutGroups;

    [SerializeField] private UnityEngine.UI.Button submitButton;
    [SerializeField] private UnityEngine.UI.Button leaveButton;
    [SerializeField] private Transform buttonsPoint;

    private Transform initialParent;
    private bool submitInteractableStateBeforeShown;
    private bool leaveInteractableStateBeforeShown;
    private System.Action submitCallback;
    private System.Action leaveCallback;

    /// <summary>
    /// Uses activeInHierarchy, so the popup also counts as hidden whenever any parent is inactive.
    /// </summary>
    public bool IsMessageShown { get { return popup.activeInHierarchy; } }

    protected override void Awake()
    {
        base.Awake();
        initialParent = transform.parent;
        submitButton.onClick.AddListener(SubmitOnClick);
        leaveButton.onClick.AddListener(LeaveOnClick);
    }
    
    public IEnumerator Show(PopupContent[] contents, System.Action submitCallback, System.Action leaveCallback, string button1Label = "Submit", string button2Label = "Leave")
    {
        popup.SetActive(true);
        buttonsContainer.transform.SetParent(buttonsPoint);
        buttonsContainer.localPosition = Vector3.zero;
        // Every child except the raycast blocker and the buttons anchor is an entry from an
        // earlier call, and is destroyed.
        for (int i = 0; i < container.childCount; i++)
        {
            if (container.GetChild(i).gameObject != raycastBlocker && container.GetChild(i).transform != buttonsPoint)
            {
                Destroy(container.GetChild(i).gameObject);
            }
        }

        Canvas parentCanvas = this.GetComponentInParent<Canvas>();
        // Reparenting to the enclosing canvas and moving to the last sibling draws the popup above
        // that canvas's other content.
        this.transform.SetParent(parentCanvas.transform);
        this.transform.SetAsLastSibling();

        foreach (PopupContent p in contents)
        {
            GameObject go = Instantiate(popupContent, container, false);
            go.GetComponent<MessagePopupContent>().Initialize(p.title, p.message, p.url);
        }
       
        // Putting the buttons anchor last keeps the buttons below all the new entries in the
        // layout.
        buttonsPoint.transform.SetAsLastSibling();
        yield return ForceRebuildCanvasRoutine();

        submitButton.GetComponentInChildren<Text>().text = button1Label;
        leaveButton.GetComponentInChildren<Text>().text = button2Label;

        // The states are saved here so Hide can put back whatever the caller had set; while shown,
        // both buttons are always clickable.
        submitInteractableStateBeforeShown = submitButton.interactable;
        submitButton.interactable = true;
        leaveInteractableStateBeforeShown = leaveButton.interactable;
        leaveButton.interactable = true;


        this.submitCallback = submitCallback;
        this.leaveCallback = leaveCallback;
    }

    public void ForceRebuildCanvas()
    {
        StartCoroutine(ForceRebuildCanvasRoutine());
    }

    private IEnumerator ForceRebuildCanvasRoutine()
    {

        yield return null;
        // Disabling every layout group for a frame and then enabling it again makes the groups lay
        // out the newly added entries; ForceUpdateCanvases then applies the layout at once.
        for (int i = 0; i < mainHorizontalLayoutGroups.Length; i++)
        {
            mainHorizontalLayoutGroups[i].enabled = false;
        }
        for (int i = 0; i < mainVerticalLayoutGroups.Length; i++)
        {
            mainVerticalLayoutGroups[i].enabled = false;
        }

        yield return null;

        for (int i = 0; i < mainHorizontalLayoutGroups.Length; i++)
        {
            mainHorizontalLayoutGroups[i].enabled = true;
        }
        for (int i = 0; i < mainVerticalLayoutGroups.Length; i++)
        {
            mainVerticalLayoutGroups[i].enabled = true;
        }

        Canvas.ForceUpdateCanvases();
    }

    public IEnumerator ShowAndWaitForUserAction(PopupContent[] contents, string button1Label = "Submit", string button2Label = "Leave")
    {
        // Both callbacks capture this flag. The loop polls it once per frame, and the popup is
        // shown only on the first pass.
        bool userCompletedAction = false;
        bool isShown = false;
        while (!userCompletedAction)
        {
            yield return null;
            if (!isShown)
            {
                isShown = true;
                yield return Show(contents, () =>
                {
                    // Submit records direction right and Leave records left in GameData, for the
                    // caller to read after this coroutine ends.
                    GameData.instance.direction ="right";
                    userCompletedAction = true;
                }, () =>
                {
                    GameData.instance.direction = "left";
                    userCompletedAction = true;
                }, button1Label, button2Label);                
                yield return null;
            }
        }
    }

    public void Hide()
    {
        submitButton.GetComponentInChildren<Text>().text = "Submit";
        leaveButton.GetComponentInChildren<Text>().text = "Leave";
        leaveButton.interactable = leaveInteractableStateBeforeShown;
        submitButton.interactable = submitInteractableStateBeforeShown;

        buttonsContainer.SetParent(buttonsoriginPoint);
        RectTransform rt = buttonsContainer.GetComponent<RectTransform>();
        // The anchors are reset to bottom centre before the container is zeroed on its original
        // parent.
        rt.anchorMin = new Vector2(0.5f, 0f);
        rt.anchorMax = new Vector2(0.5f, 0f);
        buttonsContainer.localPosition = Vector3.zero;
        popup.SetActive(false);
    }

    public void SubmitOnClick()
    {
        if (!IsMessageShown)
        {
            return;
        }
        // The popup is not hidden here: it goes back to its original parent and stays visible
        // until Hide is called.
        this.transform.SetParent(initialParent);
        buttonsContainer.SetParent(buttonsoriginPoint);
        if (this.submitCallback != null)
        {
            submitCallback();
        }
    }

    public void LeaveOnClick()
    {
        if (!IsMessageShown)
        {
            return;
        }
        this.transform.SetParent(initialParent);
        buttonsContainer.SetParent(buttonsoriginPoint);
        if (this.leaveCallback != null)
        {
            leaveCallback();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click on the popup itself counts as submit, and the popup is then hidden.
        SubmitOnClick();
        Hide();
    }

    public class PopupContent
    {
        public string title;
        public string message;
        public string url;
    }
}
