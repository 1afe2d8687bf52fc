/*
 * Plays a die roll for either the player or the monster, chosen by isPlayerDice. When the matching
 * panel event arrives with {maximum, value}, it turns on the die that fits the maximum and starts
 * that die's animation. A click on the play button plays a sound and runs the DOTween animation
 * forward. When the tween completes, it finishes the die animation, fades in the value texts and
 * raises a static completion event. The isSpawned flag lets only the first roll per enable
 * through, and OnDisable clears it.
 */
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;

public class DiceSpawner : MonoBehaviour
{
    /// <summary>
    /// Searched in order, so entries are expected to rise by maxDiceValue. The last entry is the
    /// fallback for any larger maximum.
    /// </summary>
    [SerializeField]
    private Dice[] dices;

    [Serializable]
    public class Dice
    {
        public int maxDiceValue;
        public GameObject dice;
    }

    [SerializeField]
    private TMP_Text[] diceValueTexts;
    /// <summary>
    /// Chooses which panel event this spawner listens to: player rolls when true, monster rolls
    /// when false.
    /// </summary>
    [SerializeField]
    private bool isPlayerDice = true;
    private Monster Monster
    {
        get
        {
            return MainMenuManager._instance.CurrentMonster;
        }
    }

    DOTweenAnimation _dotweenAnimation;
    private DOTweenAnimation DOTweenAnimation
    {
        get
        {
            if(_dotweenAnimation == null)
            {
                _dotweenAnimation = GetComponent<DOTweenAnimation>();
            }
            return _dotweenAnimation;
        }
        set
        {
            _dotweenAnimation = value;
        }
    }

    /// <summary>
    /// Static, so one handler hears completion from every spawner.
    /// </summary>
    public static event EventHandler<OnDiceAnimationCompletedEventArgs> OnDiceAnimationCompleted;
    public class OnDiceAnimationCompletedEventArgs : EventArgs
    {

    }
    OnDiceAnimationCompletedEventArgs onDiceAnimationCompletedEventArgs = new OnDiceAnimationCompletedEventArgs();
    private void OnEnable()
    {
        if (isPlayerDice != true)
        {
            MonsterRoomPanel.OnMonsterDiceNumberSet += MonsterRoomPanel_OnMonsterDiceNumberSet;
        }

        if (isPlayerDice == true)
        {
            MonsterRoomPanel.OnPlayerDiceNumberSet += MonsterRoomPanel_OnPlayerDiceNumberSet;
        }

        // The button event is static, so every enabled spawner, for player and for monster, starts
        // its tween on the same click.
        PlayDiceAnimationButton.OnButtonClick += PlayDiceAnimationButton_OnButtonClick;

        // Removed again in OnDisable, so a disabled spawner is not left listening to the tween.
        DOTweenAnimation.onComplete.AddListener(CompleteAnimation);
    }

    private void PlayDiceAnimationButton_OnButtonClick(object sender, PlayDiceAnimationButton.OnButtonClickEventArgs e)
    {
        SFXManager.Singleton.PlayDiceSFX();

        Debug.Log("Dice Animation completed init");

        DOTweenAnimation.DOPlayForward();
    }

    private void MonsterRoomPanel_OnPlayerDiceNumberSet(object sender, int[] e)
    {
        SpawnDiceAndPlayAnimation(e);
    }

    private void MonsterRoomPanel_OnMonsterDiceNumberSet(object sender, int[] e)
    {
        SpawnDiceAndPlayAnimation(e);
    }

    private void OnDisable()
    {
        if (isPlayerDice != true)
        {
            MonsterRoomPanel.OnMonsterDiceNumberSet -= MonsterRoomPanel_OnMonsterDiceNumberSet;
        }

        if (isPlayerDice == true)
        {
            MonsterRoomPanel.OnPlayerDiceNumberSet -= MonsterRoomPanel_OnPlayerDiceNumberSet;
        }

        PlayDiceAnimationButton.OnButtonClick -= PlayDiceAnimationButton_OnButtonClick;

        DOTweenAnimation.onComplete.RemoveListener(CompleteAnimation);
        isSpawned = false;
    }
    /// <summary>
    /// Needs currentDiceAnimation to be set, which means a roll must have arrived before the tween
    /// completes.
    /// </summary>
    public void CompleteAnimation()
    {
        currentDiceAnimation.CompleteAnimation();
        ToggleDiceValueTexts(true);
        OnDiceAnimationCompleted?.Invoke(this, onDiceAnimationCompletedEventArgs);
    }

    /// <summary>
    /// The die used by the last roll. It is kept across disable, so the next roll can hide it.
    /// </summary>
    DiceAnimation currentDiceAnimation;

    /// <summary>
    /// The array is {maximum, rolled value}. Only the first call per enable is honoured: OnDisable
    /// resets isSpawned.
    /// </summary>
    private void SpawnDiceAndPlayAnimation(int[] maxAndValue)
    {
        if (isSpawned == true)
            return;

        isSpawned = true;

        // The die of an earlier roll is put away, as the new roll may need another die.
        if (currentDiceAnimation != null)
            currentDiceAnimation.gameObject.SetActive(false);
        var diceGo = GetDiceByMaxDiceValue(maxAndValue[0]);
        diceGo.SetActive(true);
        currentDiceAnimation = diceGo.GetComponent<DiceAnimation>();
        currentDiceAnimation.AnimateAndSetDiceValue(maxAndValue[1]);
    }

    /// <summary>
    /// Turns the die on without animating it. It shares the once-per-enable guard with the animated
    /// path.
    /// </summary>
    private void SpawnDice(int[] maxAndValue)
    {
        if (isSpawned == true)
            return;

        isSpawned = true;

        var diceGo = GetDiceByMaxDiceValue(maxAndValue[0]);
        diceGo.SetActive(true);
    }

    bool isSpawned;

    /// <summary>
    /// Returns the first die whose maximum covers the request. For example, entries {6, 20} give
    /// the 20-sided die for a maximum of 8, and the last entry for 30.
    /// </summary>
    private GameObject GetDiceByMaxDiceValue(int maxValue)
    {
        for(int i = 0; i < dices.Length; i++)
        {
            if(dices[i].maxDiceValue >= maxValue)
            {
                return dices[i].dice;
            }
        }      
        return dices[dices.Length - 1].dice;
    }

    private void ToggleDiceValueTexts(bool toggle)
    {
        for (int i = 0; i < diceValueTexts.Length; i++)
        {
            // Fades each value text over 0.3 seconds, to full opacity when true and to clear when
            // false.
            diceValueTexts[i].DOFade(toggle ? 1 : 0, 0.3f);
        }
    }

}
