/*
 * Animates a loading label by cycling trailing dots on a coroutine that runs until it is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameData;

public class LoadingPanel : SingletonBehaviourUI<LoadingPanel>
{
    private Text loadingTxt;
    
    protected override void Awake()
    {
        base.Awake();
        // Without an assigned label, the Text on the third child is used.
        if (loadingTxt == null)
            loadingTxt = transform.GetChild(2).GetComponent<Text>();
    }

    Coroutine lastLoadingEffect = null;
    public void ShowLoading()
    {
        // Stopping the previous animation keeps two loops from writing to the same label.
        if (lastLoadingEffect != null)
        {
            StopCoroutine(lastLoadingEffect);
            lastLoadingEffect = null;
        }
        lastLoadingEffect = StartCoroutine(showLoadingEffect());
    }

    IEnumerator showLoadingEffect()
    {

        // One cycle shows Loading followed by one, two and three dots, 0.15 seconds apart, for 0.6
        // seconds in all.
        while (true)
        {
            loadingTxt.text = "Loading";
            yield return new WaitForSeconds(.15f);
            loadingTxt.text += ".";
            yield return new WaitForSeconds(.15f);
            loadingTxt.text += ".";
            yield return new WaitForSeconds(.15f);
            loadingTxt.text += ".";
            yield return new WaitForSeconds(.15f);
        }
    }

}
