using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardGameUIEffect {
  public class ToastController : MonoBehaviour {
    [Tooltip("Toast pop up duration")]
    public float duration = 2f;
    private bool pendingDestroy;

    // Start is called before the first frame update
    void Start()
    {
      pendingDestroy = false;
    }

    // Update is called once per frame
    void Update()
    {
      // The flag keeps Update from starting another timer every frame while one is already
      // running.
      if (gameObject.activeSelf && !pendingDestroy) {
        pendingDestroy = true;
        StartCoroutine(SelfDisable());
      }
    }

    // Hiding stops the timer, so the next show starts a new one.
    void OnDisable() {
      pendingDestroy = false;
    }

    IEnumerator SelfDisable() {
      yield return new WaitForSeconds(duration);
      this.gameObject.SetActive(false);
      pendingDestroy = false;
    }
  }
}
