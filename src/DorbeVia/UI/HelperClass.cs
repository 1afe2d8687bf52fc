/*
 * Extension method that turns one float into a vector with that value on all three axes.
 */
using UnityEngine;

namespace DorbeVia.UI {
	public static class HelperClass {
		public static Vector3 FillVector3(this float self) {
			return new Vector3(self, self, self);
		}
	}
}
