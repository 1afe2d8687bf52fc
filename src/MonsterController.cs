/*
 * Drives a Spine skeleton's animation and sound for the monster in the current room, reacting to
 * static MainMenuManager and GameplayPanel events it subscribes to only while enabled. Room setup
 * stores the monster and its idle, attack and death animation names. Later events pick a random
 * name from one of those arrays and play it on track 0. Attack clips hand back to a random idle
 * loop through a one-shot Complete handler, while a win plays death without that return.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class MonsterController : MonoBehaviour
{
    public Monster CurrentMonster { get; private set; }

    /// <summary>
    /// Inspector values apply until OnSetupMonsterRoom replaces all three arrays with the monster's
    /// own.
    /// </summary>
    [SerializeField] private string[] attackAnimations;
    [SerializeField] private string[] deathAnimations;
    [SerializeField] private string[] idleAnimations;

    private SkeletonAnimation _skeletonAnimation;
    /// <summary>
    /// While true, further win events replay the death animation but play no dead sound.
    /// </summary>
    private bool deadSFXReset;

    /// <summary>
    /// Looks up the component on first use and caches it for later calls.
    /// </summary>
    private SkeletonAnimation SkeletonAnimation
    {
        get
        {
            if (_skeletonAnimation == null)
            {
                _skeletonAnimation = GetComponent<SkeletonAnimation>();
            }

            return _skeletonAnimation;
        }

        set => _skeletonAnimation = value;
    }

    private void OnEnable()
    {
        MainMenuManager.OnMonsterCardPlay += MainMenuManager_OnMonsterCardPlay;
        MainMenuManager.OnLevelLoad += MainMenuManager_OnLevelLoad;
        MainMenuManager.OnSetupMonsterRoom += MainMenuManager_OnSetupMonsterRoom;
        MainMenuManager.OnMonsterCardPlayed += MainMenuManager_OnMonsterCardPlayed;
        GameplayPanel.OnPlayerLost += GameplayPanel_OnPlayerLost;
        GameplayPanel.OnPlayerWon += GameplayPanel_OnPlayerWon;
    }

    private void MainMenuManager_OnMonsterCardPlayed(object sender, MainMenuManager.OnMonsterCardPlayedEventArgs e)
    {
        PlayAnimation(attackAnimations, false);
        PlayAttackSFX();
    }

    private void MainMenuManager_OnSetupMonsterRoom(object sender, MonsterRoom e)
    {
        CurrentMonster = e.monster;
        deathAnimations = e.monster.animation.deathAnimation;
        idleAnimations = e.monster.animation.idleAnimation;
        attackAnimations = e.monster.animation.attackAnimation;
    }

    private void GameplayPanel_OnPlayerWon(object sender, System.EventArgs e)
    {
        PlayAnimation(deathAnimations, false, false);

        // Two wins within the three-second window give one dead sound, the second only restarting
        // the animation.
        if (!deadSFXReset)
        {
            deadSFXReset = true;
            StartCoroutine(Co_ResetDeadAnimation());
            SFXManager.Singleton.PlayMonsterDeadSFX();
        }
    }

    private IEnumerator Co_ResetDeadAnimation()
    {
        //Assuming the death animation is 3 seconds long
        yield return new WaitForSeconds(3f);
        deadSFXReset = false;
    }

    private void GameplayPanel_OnPlayerLost(object sender, System.EventArgs e)
    {
        PlayAnimation(attackAnimations, false);
        PlayAttackSFX();
    }

    private void MainMenuManager_OnLevelLoad(object sender, System.EventArgs e)
    {
        PlayAnimation(idleAnimations, true);
    }

    private void MainMenuManager_OnMonsterCardPlay(object sender, List<Card> e)
    {
        PlayAnimation(attackAnimations, false);
        PlayAttackSFX();
    }

    /// <summary>
    /// Plays nothing until room setup has set CurrentMonster, and it reads
    /// GameData.instance.currentDecisionPoint, which must be set by then.
    /// </summary>
    public void PlayAttackSFX()
    {
        if (CurrentMonster != null)
        {
            // The sub-type of the current decision point picks the mini, boss or basic sound.
            if (GameData.instance.currentDecisionPoint.biomeSubType == DecisionPoint.BiomeSubType.mini)
            {
                SFXManager.Singleton.PlayMiniSFX();
            }
            else
            {
                if (GameData.instance.currentDecisionPoint.biomeSubType == DecisionPoint.BiomeSubType.boss)
                    SFXManager.Singleton.PlayBossSFX();
                else
                    SFXManager.Singleton.PlayBasicSFX();
            }
        }
    }

    private void OnDisable()
    {
        MainMenuManager.OnMonsterCardPlay -= MainMenuManager_OnMonsterCardPlay;
        MainMenuManager.OnLevelLoad -= MainMenuManager_OnLevelLoad;
        MainMenuManager.OnSetupMonsterRoom -= MainMenuManager_OnSetupMonsterRoom;
        MainMenuManager.OnMonsterCardPlayed -= MainMenuManager_OnMonsterCardPlayed;
        GameplayPanel.OnPlayerLost -= GameplayPanel_OnPlayerLost;
        GameplayPanel.OnPlayerWon -= GameplayPanel_OnPlayerWon;
    }

    /// <summary>
    /// A skeleton with no data asset gets no idle animation here; PlayAnimation makes the same
    /// check on every call.
    /// </summary>
    private void Start()
    {
        if (SkeletonAnimation.skeletonDataAsset == null)
        {
            return;
        }

        PlayAnimation(idleAnimations, true);
    }

    /// <summary>
    /// A null or empty array, or a missing data asset, returns with nothing changed. Example: three
    /// names give Random.Range(0, 3), an index from 0 to 2, because the int upper bound is
    /// exclusive.
    /// </summary>
    public void PlayAnimation(string[] animations, bool loop, bool backToIdle = true)
    {
        if (animations == null || animations.Length == 0)
            return;

        if (SkeletonAnimation.SkeletonDataAsset == null)
        {
            return;
        }

        int rndIndex = UnityEngine.Random.Range(0, animations.Length);

        SkeletonAnimation.state.SetAnimation(0, animations[rndIndex], loop);
        // A return to idle still pending from an earlier animation is dropped, so a death
        // animation is not followed by idle.
        SkeletonAnimation.state.Complete -= AnimationEndHandler;


        // Adding only after the removal above keeps at most one copy of the handler on Complete.
        if (backToIdle)
        {
            SkeletonAnimation.state.Complete += AnimationEndHandler;
        }
    }

    /// <summary>
    /// Removes itself after the first completion, so only the clip that added it leads back to
    /// idle; later completions of the idle loop do not call it again.
    /// </summary>
    private void AnimationEndHandler(Spine.TrackEntry track)
    {
        int rndIndex = UnityEngine.Random.Range(0, idleAnimations.Length);

        SkeletonAnimation.state.SetAnimation(0, idleAnimations[rndIndex], true);

        //Reset monster animation playback speed to 0.5x after attack animation is finished
        SkeletonAnimation.timeScale = .5f;
        SkeletonAnimation.state.Complete -= AnimationEndHandler;
    }
}
