/*
 * Stores a layer as its name string; the private Layers property fetches the current layer names
 * from UtilityMethods.GetLayers on every access.
 */
using System;
using Sirenix.OdinInspector;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	public class LayerPicker
	{
		// =======================================================================
		private string [] Layers
		{
			get
			{
				return UtilityMethods.GetLayers();
			}
		}

		// =======================================================================
		public string layer;
	}
}
