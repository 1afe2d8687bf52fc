/*
 * A serializable pair of float bounds, min and max, with no checks or behaviour of its own.
 */
using System;

namespace MS.Utility
{
	[Serializable]
	public class FloatMinMaxContainer
	{
		// =======================================================================
		public float min;

		// -----------------------------------------------------------------------
		public float max;
	}
}
