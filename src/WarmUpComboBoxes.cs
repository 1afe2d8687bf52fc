/*
 * On Start, fills the autocomplete combo box, the combo box and the dropdown list with the same
 * four strings.
 */
using UnityEngine;
using UnityEngine.UI.Extensions;

public class WarmUpComboBoxes : MonoBehaviour
{
    public AutoCompleteComboBox acb;

    public ComboBox cb;

    public DropDownList ddl;

    private readonly string[] dropDownItems = new string[]
    {
        "More",
        "ComboBox",
        "Example",
        "Goodness",
    };

    private void Start()
    {
        acb.SetAvailableOptions(dropDownItems);

        cb.SetAvailableOptions(dropDownItems);

        ddl.RefreshItems(dropDownItems);
    }
}
