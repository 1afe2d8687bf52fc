using System;
using DG.Tweening;
using UnityEngine;

namespace DorbeVia.UI {
	/// <summary>
	/// A press and release "jump": Hide shrinks the object a little and Show springs it back to its
	/// full size; each calls back when its scale tween completes.
	/// </summary>
	public class JumpInJumpOut : MonoBehaviour {
		[SerializeField] private float pressedScale = 0.9f;
		[SerializeField] private float duration = 0.1f;

		public void Show(Action onComplete) {
			transform.DOScale(1f, duration).OnComplete(() => onComplete?.Invoke());
		}

		public void Hide(Action onComplete) {
			transform.DOScale(pressedScale, duration).OnComplete(() => onComplete?.Invoke());
		}
	}
}
