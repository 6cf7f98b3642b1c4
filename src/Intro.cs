/*
 * Holds the boss still for its intro. Each Execute keeps its Health invulnerable, pins its
 * rotation to -90 degrees around the vertical axis, and adds time until introDuration is passed,
 * then sets isCompleteIntro. Taunt and intro animation keys play their sounds while the handlers
 * are subscribed. Exit unsubscribes them and turns invulnerability off.
 */
using UnityEngine;
using UnityEngine.AI;

public class Intro : State
{
    [SerializeField]
    private NavMeshAgent agent;

    /// <summary>
    /// The boundaries within which to choose a waypoint.
    /// </summary>
    private MovementBounds bounds;
    
    [SerializeField]
    private AudioClip m_sfxIntro;
    
    [SerializeField]
    private AudioClip m_sfxTaunt;

    /// <summary>
    /// The waypoint being moved towards.
    /// </summary>
    private Vector3 targetPoint;
    
    [SerializeField]
    private AnimationEventHelper introAnimationEvent;
    
    [SerializeField]
    private AnimationEventBoss bossAnimationEvent;
    
    [SerializeField]
    private float introDuration = 2f;

    /// <summary>
    /// Set once timeIntro passes introDuration; nothing in this class clears it.
    /// </summary>
    public bool isCompleteIntro;
    public bool isInit;
    private float timeIntro;

    /// <summary>
    /// The boundaries within which to choose a waypoint.
    /// </summary>
    public MovementBounds Bounds
    {
        get => bounds;
        set => bounds = value;
    }

    /// <summary>
    /// Adds each sound handler only when the boss event helper reports that event empty, so no
    /// handler is added twice.
    /// </summary>
    private void Init()
    {
        if (bossAnimationEvent.IsTauntEmpty)
        {
            bossAnimationEvent.TauntAnimKeyed += OnTauntAnim;
        }
        
        if (bossAnimationEvent.IsIntroEmpty)
        {
            bossAnimationEvent.IntroAnimKeyed += OnIntroAnim;
        }
    }
    /// <inheritdoc/>
    public override void Enter(StateMachine stateController)
    {

    }

    /// <inheritdoc/>
    public override void Execute(StateMachine stateController)
    {
        // Subscribing happens on the first Execute instead of in Enter, and isInit keeps it to
        // once per component.
        if (!isInit)
        {
            Init();
            isInit = true;
        }
        
        // Set again every frame, so the boss stays invulnerable for the whole intro until Exit
        // clears it.
        stateController.Owner.GetComponent<Health>().Invulnerable = true;
        
        var currentRot = Quaternion.Euler(0f, -90f, 0);
        stateController.Owner.transform.rotation = currentRot;
        
        timeIntro += Time.deltaTime;

        // Example: with introDuration 2 at 60 frames a second, the sum first exceeds 2 on about
        // frame 121; the flag is set and the timer restarts from 0.
        if (timeIntro > introDuration)
        {
            isCompleteIntro = true;
            timeIntro = 0f;
        }
    }

    /// <inheritdoc/>
    public override void Exit(StateMachine stateController)
    {
        bossAnimationEvent.TauntAnimKeyed -= OnTauntAnim;
        
        bossAnimationEvent.IntroAnimKeyed -= OnIntroAnim;
        
        stateController.Owner.GetComponent<Health>().Invulnerable = false;
    }

    #region Register anim key
    
    private void OnTauntAnim()
    {
        // A missing clip just skips the sound.
        if (m_sfxTaunt != null)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(m_sfxTaunt);
        }
    }
    
    private void OnIntroAnim()
    {
        if (m_sfxIntro != null)
        {
            Singleton<AudioMgr>.Instance.PlaySFX(m_sfxIntro);
        }
    }
    

    #endregion
}
