/*
 * Plays a monster card's entrance and exit once when it spawns. It pops in, waits a second,
 * shrinks, flies to the tagged exit point, and then is reparented into the gameplay panel's
 * monster card list at scale 0.4.
 */
using System.Collections;
using DG.Tweening;
using MS;
using UnityEngine;

public class MonsterCardAnimation : MonoBehaviour
{
    public float spawnScaleDuration = 0.3f;
    public float exitMovementDuration = 1f;
    [SerializeField]
    private TagPicker cardExitTag;
    private Transform exitPoint;

    private IEnumerator Start()
    {
        // The tag lookup must find an object when Start runs, or reading its transform fails.
        exitPoint = GameObject.FindGameObjectWithTag(cardExitTag.tag).transform;

        // From() tweens from scale 1 back to the scale the card was spawned with.
        yield return transform.DOScale(1, spawnScaleDuration).From().WaitForCompletion();
        yield return new WaitForSeconds(1);
        yield return transform.DOScale(0.25f, 0.3f).WaitForCompletion();

        yield return transform.DOMove(exitPoint.position, exitMovementDuration).WaitForCompletion();        
        transform.SetParent(GameplayPanel.Instance.monsterCardsContent);
        // The scale is set after reparenting, so the 0.4 is relative to the new parent.
        transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
    }
}
