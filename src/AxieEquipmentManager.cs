using System.Collections;
using System.Collections.Generic;
using Sirenix.Utilities;
using UnityEngine;

/// <summary>
/// This is a helper class that gets attached to the SKeleton GameObject to essentially spawn and de-spawn
/// Game objects that are equippable the spine uses the attachment placeholders based on the exported slot positions from Spine
/// Please make sure these two match both in Spine/ SpineAnimationEquipment and the slot's Inspector in Unity
/// </summary>
public class AxieEquipmentManager : MonoBehaviour
{
    // This stores the various data related to positioning and equip slots for setting up Equippable sprites
    [SerializeField] EquipmentSlotData[] equipmentSlotData;

    // Default local position of any equipment
    [SerializeField] Vector3 defaultLocalPosition = Vector3.zero;

    // Default local rotation of any equipment
    [SerializeField] Vector3 defaultLocalEulerAngles = Vector3.zero;

    // Default local scale of any equipment
    [SerializeField] Vector3 defaultLocalScale = new Vector3(1, 1, 1);

    // In case we want to change any card's position/euler/scale,
    // /This defines equipment name than needs those changes
    // /The name here needs to match the 'equipmentModifierType' text from the json axie-card-data.json file.
    [SerializeField, Tooltip("In case some cards require specific settings for position/rotation/scale")]
    EquipmentModifier[] equipmentModifiers;

    // This dictionary stores the EquipSlot for quicker lookups as well as data related to slot index
    private Dictionary<EquippableSlotType, EquipmentSlotData> equipmentSlotDictionary =
        new Dictionary<EquippableSlotType, EquipmentSlotData>();

    /// <summary>
    /// Keyed by EquipmentModifier.equipmentModifier and matched against the card's modifier type
    /// strings in Equip.
    /// </summary>
    private Dictionary<string, EquipmentModifier> equipmentModifierDictionary = new Dictionary<string, EquipmentModifier>();


    private void Awake()
    {
        // With duplicate equipSlot entries the last one wins for Equip and ClearSlot.
        // ClearAllSlots still walks every array entry.
        for (int i = 0; i < equipmentSlotData.Length; i++)
        {
            equipmentSlotDictionary[equipmentSlotData[i].equipSlot] = equipmentSlotData[i];
        }

        for (int i = 0; i < equipmentModifiers.Length; i++)
        {
            // Duplicate modifier names also keep the last entry. A null name makes the dictionary
            // indexer throw.
            equipmentModifierDictionary[equipmentModifiers[i].equipmentModifier] = equipmentModifiers[i];
        }
    }

    void OnEnable()
    {

        // Removed in OnDisable, so a disabled manager ignores equip events.
        GameplayPanel.OnCardEquipped += GameplayPanel_OnCardEquipped;

    }

    private void GameplayPanel_OnCardEquipped(object sender, GameplayPanel.CardEquippedEventArgs e)
    {
        string modifier = e.playableCard._card.card.equipmentModifierType;

        // Compares the enum member's name text. Hand slots take their own modifier field, and
        // every other slot takes equipmentModifierType.
        string _slot = e.equippedSlot.ToString();

        if (_slot.Equals("righthand"))
        {
            modifier = e.playableCard._card.card.rhEquipmentModifierType;
        }
        else if (_slot.Equals("lefthand"))
        {
            modifier = e.playableCard._card.card.lhEquipmentModifierType;
        }

        Equip(e.equippedSlot, e.playableCard.CardSprite, modifier);
    }

    void OnDisable()
    {
        GameplayPanel.OnCardEquipped -= GameplayPanel_OnCardEquipped;
    }

    /// <summary>
    /// Clears a given slot while making sure that only equippable gameobjects are cleared.
    /// </summary>
    /// <param name="slot"></param>
    public void ClearSlot(EquippableSlotType slot)
    {
        // Throws KeyNotFoundException for a slot missing from equipmentSlotData. Equip checks this
        // first, but ClearAllSlots and other callers do not.
        Transform slotTransform = equipmentSlotDictionary[slot].slot;

        // Destroy is deferred to the end of the frame, so childCount stays constant while looping
        // and every index is visited.
        for (int i = 0; i < slotTransform.childCount; i++)
        {
            Destroy(slotTransform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Equip an equippable sprite respecting all the sort order sorting layer and positioning rules.
    /// </summary>
    /// <param name="slot">Slot to equip the gameobject sprite to</param>
    /// <param name="sprite">The sprite itself</param>
    ///
    /// <param name="equipmentModifier">Modifier for the equipment/sprite position and scale</param>
    public void Equip(EquippableSlotType slot, Sprite sprite, string equipmentModifier = "")
    {
        if (!equipmentSlotDictionary.ContainsKey(slot))
        {
            UnityEngine.Debug.Log("No sprite equippable slot available for " + slot);
            return;
        }

        // Children cleared here still exist for the rest of this frame, alongside the new object.
        ClearSlot(slot);

        // sprite must not be null. By this point the slot has already been cleared.
        GameObject go = new GameObject(sprite.name);
        SpriteRenderer spriteRenderer = go.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = sprite;
        spriteRenderer.sortingLayerName = equipmentSlotDictionary[slot].sortingLayer;
        spriteRenderer.sortingOrder = equipmentSlotDictionary[slot].sortingOrder;
        // worldPositionStays is false, so the local values set below are relative to the slot
        // transform.
        go.transform.SetParent(equipmentSlotDictionary[slot].slot, false);

        if (equipmentModifier.IsNullOrWhitespace())
        {
            // Null or whitespace becomes an empty string, so the lookup below never receives a
            // null key.
            equipmentModifier = string.Empty;
        }
        else
        {
            UnityEngine.Debug.Log("Equipment modifier : " + equipmentModifier);
        }

        // Names without a matching entry fall back to the inspector defaults.
        if (equipmentModifierDictionary.ContainsKey(equipmentModifier))
        {
            go.transform.localPosition = equipmentModifierDictionary[equipmentModifier].position;
            go.transform.localEulerAngles = equipmentModifierDictionary[equipmentModifier].rotation;
            go.transform.localScale = equipmentModifierDictionary[equipmentModifier].scale;
        }
        else
        {
            UnityEngine.Debug.Log("No Equipment modifier found for : " + equipmentModifier + " using defaults");
            go.transform.localPosition = defaultLocalPosition;
            go.transform.localEulerAngles = defaultLocalEulerAngles;
            go.transform.localScale = defaultLocalScale;
        }
    }

    /// <summary>
    /// Clear all slots.
    /// </summary>
    public void ClearAllSlots()
    {
        foreach(EquipmentSlotData currentEquipmentSlotData in equipmentSlotData)
        {
            ClearSlot(currentEquipmentSlotData.equipSlot);
        }
    }


    /// <summary>
    /// Coroutine, so it must be run through StartCoroutine. On a network or HTTP error only the
    /// error is logged and onImageDownloaded is never called. The using block disposes the request
    /// after the callback returns.
    /// </summary>
    private IEnumerator DownloadImageFromUrlRoutine(string url, System.Action<Texture2D> onImageDownloaded)
    {
        using (var uwr = UnityEngine.Networking.UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.Log(uwr.error);
            }
            else
            {

                Texture2D t = UnityEngine.Networking.DownloadHandlerTexture.GetContent(uwr);
                onImageDownloaded.Invoke(t);
                
            }
        }
    }

    /// <summary>
    /// This tells which slotIndex from animation and the slot in unity need to match this is the slotIndex 
    /// </summary>
    [System.Serializable]
    public class EquipmentSlotData
    {
        public EquippableSlotType equipSlot;
        public Transform slot;

        //We want to be able to control the sorting order and sorting layers
        public int sortingOrder;
        /// <summary>
        /// Must match a sorting layer defined in the project settings.
        /// </summary>
        public string sortingLayer = "Default";
    }

    /// <summary>
    /// separate class to modify individual equipment gameobject if required
    /// </summary>
    [System.Serializable]
    public class EquipmentModifier
    {
        public string equipmentModifier;
        public Vector3 position;
        public Vector3 rotation;
        public Vector3 scale;
    }
}
