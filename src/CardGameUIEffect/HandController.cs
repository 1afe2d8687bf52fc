/*
 * Creates cardNum empty CardInfo objects in Awake, then in Start broadcasts that list as the
 * single argument of the InitDrawPile event.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CardGameUIEffect 
{
  public class HandController : MonoBehaviour
  {
    [Tooltip("Total card count")]
    public int cardNum = 15;

    [HideInInspector]
    public List<CardInfo> cardInfos;

    void Awake() {
      cardInfos = new List<CardInfo>();
      for (int i = 0; i < cardNum; ++i) {
        cardInfos.Add(new CardInfo());
      }
    }

    // Start is called before the first frame update
    void Start()
    {
      EventManager.TriggerEvent(Events.InitDrawPile, cardInfos);
    }
  }
}
