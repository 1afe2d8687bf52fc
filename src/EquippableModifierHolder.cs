/*
 * Stores an equip slot type on a GameObject, editable in the Inspector.
 */
using UnityEngine;

public class EquippableModifierHolder : MonoBehaviour
{
    [SerializeField]
    public EquippableSlotType currentSlotType;
}
