/*
 * Drives one Spine skeleton's animations from gameplay events. SetGenes builds the skeleton
 * through the mixer and starts the idle loop, card plays and wins pick a random attack animation,
 * and a loss plays the death animation. Every one-shot animation goes through PlayAnimation on
 * track 0 and, by default, returns to the looping idle at half speed once it completes. Mixer.Init
 * runs in Awake, before any SetGenes call can spawn a skeleton.
 */
using System;
using AxieMixer.Unity;
using Spine;
using Spine.Unity;
using UnityEngine;
using Activations = AxieMixer.Unity.Activations;
using AnimationState = Spine.AnimationState;

/// <summary>
/// Axie Controller class to play animations using the new spine mixer approach.
/// This class would be handling all the playing of the player animations
/// </summary>
public class AxieController : MonoBehaviour
{
    // Preview scale of the character/axie in motion
    [SerializeField] Vector3 scale = new Vector3(2, 2, 2);
    
    // Idle animation loop name for spine
    [SerializeField] string idleAnimation = "action/idle/normal";

    // Attack animations will be one of these whenever an action is played
    [SerializeField] string[] attackAnimations;

    // Death animations
    [SerializeField] string deathAnimation;

    /// <summary>
    /// When true, SetGenes mirrors the skeleton by making its ScaleX negative.
    /// </summary>
    public bool flipX;

    /// <summary>
    /// Getter and Setter for Skeleteon Animation to simplify usage
    /// </summary>
    private SkeletonAnimation _skeletonAnimation;
    /// <summary>
    /// Fetches the SkeletonAnimation on this GameObject on first access and caches it; it stays
    /// null if there is none.
    /// </summary>
    SkeletonAnimation SkeletonAnimation
    {
        get
        {
            if (_skeletonAnimation == null)
            {
                _skeletonAnimation = GetComponent<SkeletonAnimation>();
            }
            return _skeletonAnimation;
        }
        set
        {
            _skeletonAnimation = value;
        }
    }
    
    private void Awake()
    {
        // Initialize the mixer
        Mixer.Init();
    }

    /// <summary>
    /// The events are static, so each enabled controller reacts to every card play, win and loss;
    /// OnDisable removes the same handlers.
    /// </summary>
    void OnEnable()
    {
        PlayableCard.OnCardPlayed += PlayableCard_OnCardPlayed;
        GameplayPanel.OnPlayerWon += GameplayPanel_OnPlayerWon;
        GameplayPanel.OnPlayerLost += GameplayPanel_OnPlayerLost;
    }

    void GameplayPanel_OnPlayerLost(object sender, EventArgs e)
    {
        PlayDeathAnimation();
    }

    void GameplayPanel_OnPlayerWon(object sender, EventArgs e)
    {
        PlayWinAnimation();
    }

    void PlayableCard_OnCardPlayed(object sender, PlayableCard.PlayableCardEventArgs e)
    {
        // Random.Range with ints excludes the upper bound, so with 3 names the index is 0, 1 or 2.
        string randomAnimation = attackAnimations[UnityEngine.Random.Range(0, attackAnimations.Length)];
        
        PlayAnimation(randomAnimation, false, true);
        
    }

    void OnDisable()
    {
        PlayableCard.OnCardPlayed -= PlayableCard_OnCardPlayed;
        GameplayPanel.OnPlayerWon -= GameplayPanel_OnPlayerWon;
        GameplayPanel.OnPlayerLost -= GameplayPanel_OnPlayerLost;
    }

    public void SetGenes(string id, string genes)
    {
        if (string.IsNullOrEmpty(genes))
        {
            return;
        }

        // Unhooking first keeps repeated SetGenes calls from stacking a second SpineEndHandler on
        // the same state.
        if (SkeletonAnimation != null && SkeletonAnimation.state != null)
        {
            SkeletonAnimation.state.End -= SpineEndHandler;
        }
        Mixer.SpawnSkeletonAnimation(SkeletonAnimation, id, genes, 0.0016f);
            
        SkeletonAnimation.transform.localPosition = Vector3.zero;
        SkeletonAnimation.transform.SetParent(transform, false);
        SkeletonAnimation.transform.localScale = scale;

        // Keeps the magnitude and sets only the sign, e.g. ScaleX 0.8 with flipX true becomes
        // -0.8.
        SkeletonAnimation.skeleton.ScaleX = (flipX ? -1 : 1 ) * Mathf.Abs(SkeletonAnimation.skeleton.ScaleX);

        // Plays at half speed; both idle-return handlers restore this value.
        SkeletonAnimation.timeScale = 0.5f;
            
        // Hide the axie shadow
        SkeletonAnimation.skeleton.FindSlot("shadow").Attachment = null;
        SkeletonAnimation.state.SetAnimation(0, idleAnimation, true);

        SkeletonAnimation.state.End += SpineEndHandler;
    }

    public void PlayAnimation(string animation, bool loop, bool backToIdle = true)        
    {
        try
        {
            // Spine throws ArgumentException for an unknown name, and the fallback starts the idle
            // loop instead.
            SkeletonAnimation.state.SetAnimation(0, animation, loop);
        }
        catch (ArgumentException e)
        {
            SkeletonAnimation.state.SetAnimation(0, idleAnimation, true);
            UnityEngine.Debug.Log("No animation exists with name: " + animation + " playing idle");
            
        }
        // Each call adds one Complete subscription, which AnimationEndHandler removes when it
        // fires.
        if (backToIdle)
        {
            SkeletonAnimation.state.Complete += AnimationEndHandler;
        }       
    }

    public void PlayDeathAnimation()
    {
        // backToIdle keeps its default of true, so the idle loop resumes when the death animation
        // completes.
        PlayAnimation(deathAnimation, false);
    }

    public void PlayWinAnimation()
    {
        string randomAnimation = attackAnimations[UnityEngine.Random.Range(0, attackAnimations.Length)];

        PlayAnimation(randomAnimation, false);
    }
    
    void AnimationEndHandler(TrackEntry track)
    {        
        SkeletonAnimation.state.SetAnimation(0, idleAnimation, true);

        SkeletonAnimation.timeScale = 0.5f;

        SkeletonAnimation.state.Complete -= AnimationEndHandler;
    }

    void SpineEndHandler(TrackEntry trackEntry)
    {
        // End fires when a track entry is replaced or cleared; only the move-forward animation is
        // followed by a return to idle here.
        if (trackEntry.Animation.Name == "action/move-forward")
        {
            SkeletonAnimation.state.SetAnimation(0, idleAnimation, true);
            SkeletonAnimation.timeScale = 0.5f;
        }
    }
}
