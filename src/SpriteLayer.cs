/*
 * Holds a sorting layer name and order and applies both to a SpriteRenderer, caching the layer's
 * numeric ID.
 */
using UnityEngine;
using System;

[Serializable]
public struct SpriteLayer
{
    [SerializeField]
    private string layerName;
    /// <summary>
    /// Computed from layerName by NameToID in the constructor and SetLayerId; changing layerName
    /// without either leaves the old ID in place.
    /// </summary>
    [HideInInspector]
    public int layerId;
    public int order;

    public SpriteLayer(string layerName, int order)
    {
        this.layerName = layerName;
        this.order = order;
        this.layerId = SortingLayer.NameToID(layerName);
    }

    public void SetLayer(SpriteRenderer spriteRenderer)
    {
        // A null renderer is ignored rather than throwing.
        if (spriteRenderer == null)
        {
            return;
        }

        spriteRenderer.sortingLayerID = layerId;
        spriteRenderer.sortingOrder = order;
    }

    private string[] GetLayers()
    {
        System.Collections.Generic.List<string> layers = new System.Collections.Generic.List<string>();
        // Collects every sorting layer name, in the order SortingLayer.layers lists them.
        for (int i = 0; i < SortingLayer.layers.Length; i++)
        {
            layers.Add(SortingLayer.layers[i].name);
        }
        return layers.ToArray();
    }

    private void SetLayerId()
    {
        layerId = SortingLayer.NameToID(layerName);
    }
}
