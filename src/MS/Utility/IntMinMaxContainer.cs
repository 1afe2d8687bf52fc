/*
 * A serializable pair of int bounds, min and max, with no checks or behaviour of its own.
 */
using System;

namespace MS.Utility
{
	[Serializable]
	public class IntMinMaxContainer
	{
		// =======================================================================
		public int min;

		// -----------------------------------------------------------------------
		public int max;
	}
}
