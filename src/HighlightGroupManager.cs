/*
 * Makes a set of SelectionHighlight components act as one group where selecting one deselects the
 * rest. It listens to each member's OnSelectionHighlighted, turns every listed member off, turns
 * the sender back on and re-raises the change with the chosen member; AddChildren can rebuild the
 * member list from the hierarchy at runtime.
 */
using UnityEngine;

public class HighlightGroupManager : MonoBehaviour
{
    [SerializeField] private SelectionHighlight[] selectionHighlights;

    public bool HasBeenSelected { get; private set;}

        /// <summary>
        /// One instance reused for every raise, so a handler that keeps it sees later selections.
        /// Inside this class EventArgs means the nested type, not System.EventArgs.
        /// </summary>
        private EventArgs eventArgs = new EventArgs();
        public event EventHandler OnHighlightSelectionChanged;
        public class EventArgs: System.EventArgs
        {
            public SelectionHighlight selectionHighlightChanged;
        }
        public delegate void EventHandler(object sender, EventArgs args);

    private void OnEnable()
    {
        for (int i = 0; i < selectionHighlights.Length; i++)
        {
            // Removing before adding keeps one subscription per member across repeated enables.
            selectionHighlights[i].OnSelectionHighlighted -= HighlightGroupManager_OnSelectionHighlighted;
            selectionHighlights[i].OnSelectionHighlighted += HighlightGroupManager_OnSelectionHighlighted;
        }
    }

    private void HighlightGroupManager_OnSelectionHighlighted(object sender, SelectionHighlight.EventArgs args)
    {
        this.HasBeenSelected = true;

        // Clears the sender too, then reselects it, so the sender ends selected and every other
        // listed member off.
        DisableAllHighlights();
        var source = sender as SelectionHighlight;
        source.ToggleSelect(true);

        eventArgs.selectionHighlightChanged = source;
        OnHighlightSelectionChanged?.Invoke(this, eventArgs);
    }

    private void OnDisable()
    {
        for (int i = 0; i < selectionHighlights.Length; i++)
        {
            selectionHighlights[i].OnSelectionHighlighted -= HighlightGroupManager_OnSelectionHighlighted;
        }
    }

    public void UnselectAll()
    {
        for (int i = 0; i < selectionHighlights.Length; i++)
        {
            selectionHighlights[i]?.ToggleSelect(false);
        }
        // HasBeenSelected resets only here; DisableAllHighlights clears visuals but leaves it set.
        this.HasBeenSelected = false;
    }
    /// <summary>
    /// Replaces the list with the current children and subscribes each of them once; handlers on
    /// old entries that are no longer children stay attached.
    /// </summary>
    public void AddChildren()
    {
        // Picks up active children only, plus this object itself if it has a SelectionHighlight.
        selectionHighlights = GetComponentsInChildren<SelectionHighlight>();
        if (selectionHighlights == null) return;

        UnselectAll();
        for (int i = 0; i < selectionHighlights.Length; i++)
        {
            selectionHighlights[i].OnSelectionHighlighted -= HighlightGroupManager_OnSelectionHighlighted;
            selectionHighlights[i].OnSelectionHighlighted += HighlightGroupManager_OnSelectionHighlighted;
        }
    }
    void DisableAllHighlights()
    {
        for (int i = 0; i < selectionHighlights.Length; i++)
        {
            selectionHighlights[i]?.ToggleSelect(false);
        }
    }
}
