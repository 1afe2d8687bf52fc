/*
 * Runs a list of ObjectsContainer entries in array order, and each entry applies its own delay and
 * state to its own objects.
 */
using System;
using Sirenix.OdinInspector;

namespace MS.Utility
{
	[Serializable, HideReferenceObjectPicker]
	public class ObjectsActivator
	{
		// =======================================================================
		public ObjectsContainer[] objectsActivation;

		// =======================================================================
		public void Execute()
		{
			for ( int i = 0; i < this.objectsActivation.Length; i++ )
			{
				this.objectsActivation[i].Execute();
			}
		}
	}
}
