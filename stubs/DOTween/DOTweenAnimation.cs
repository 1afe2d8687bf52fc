// Stand-in for DOTween Pro's DOTweenAnimation component: DOPlayForward plays for its delay and duration, then fires onComplete.
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public float delay;
        public float duration = 1;
        public UnityEvent onComplete = new UnityEvent();
        Tween tween;

        /// <summary>Starts the animation unless it is already playing.</summary>
        public void DOPlayForward()
        {
            if (tween != null && !tween.finished) return;
            tween = new Tween(this, duration) { delay = delay, onComplete = onComplete.Invoke };
        }
    }
}
