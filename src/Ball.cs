using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Script attached to the football game/physics Ball
/// </summary>
public partial class Ball : Photon.MonoBehaviour
{
    #region PROPERTIES

    public CamKeepHumansInViewFOVnoFOV camController;

    private Vector3 initialPosition;
    private Vector3 initialRotation;

    /// <summary>
    /// Time (unity) since the ball is shooted
    /// </summary>
    public float timeWasLastShot = 0;

    /// <summary>
    /// Time (unity) since the ball is passed
    /// </summary>
    public float timeWasLastPassed = 0;

    /// <summary>
    /// Player than starts the supershot. If a oponent interferes in the ball flight it is reflected
    /// </summary>
    [HideInInspector]public Player playerWhoTriggeredSuperShot;

    /// <summary>
    /// Renderer in the Ball element
    /// </summary>
    public Renderer renderer;

    /// <summary>
    /// If the supershot occurs, this property gives us the information about the supershot
    /// FIRE/ELECTRIC/FROZEN
    /// </summary>
    [HideInInspector]
    public int superShotTargetIndex;

    /// <summary>
    /// Indicates if a position change of the supershot has been done. It determine how the ball has been launched
    /// </summary>
    [HideInInspector]
    public bool isAngledSuperShot = false; 

    /// <summary>
    /// If the ball has a goalie disabled (by scale 0 the renderer).
    /// I want to restore that ASAP when this gets to false
    /// </summary>
    public GoalKeeper goalieWHoDisabledMyRenderer;

    /// <summary>
    /// Collider of the ball
    /// </summary>
    public new Collider collider;

    /// <summary>
    /// RigidBody of the ball
    /// </summary>
    public new Rigidbody rigidbody;

    /// <summary>
    /// When the game has been paused and moves the players and the ball to their initial positions and
    /// it wants to gets the ball back in the field using physics, I use this offset just to be
    /// sure that when the execution of that occurs I put a big delay before turning the behaviour off, just
    /// in case...
    /// </summary>
    private float executingGetBallBackInFieldOffsetTime = 0f;

    /// <summary>
    /// This property holds the current supershot type
    /// </summary>
    public SuperShotType currentSuperShotType;

    /// <summary>
    /// This determines the moment in which the player touched with the supershot
    /// Thanks to that value I can prevent more than the first collision in the collision enter
    /// </summary>
    [HideInInspector]
    public float supershotOffsetTime = 0f;
    /// <summary>
    /// The sign of the straight supershot's travel along x. It is flipped on every reflection.
    /// </summary>
    [HideInInspector]
    public float supershotDirection = 0f;

    /// <summary>
    /// Property which determines if the player has touched to the ball or not
    /// </summary>
    public bool playerHadFirstBallContact = false;

    /// <summary>
    /// On-screen touch buttons
    /// </summary>
    public TouchControlsKit.TCKButton passOnscreenButton;
    public TouchControlsKit.TCKButton shootOnscreenButton;
    public TouchControlsKit.TCKButton superShootOnscreenButton;
    public TouchControlsKit.TCKButton sprintOnscreenButton;
    /// <summary>
    /// True if the owner has changed this frame
    /// I use that to have my simulated decelerations always restart at the step 0
    /// instead of continuing
    /// </summary>
    [HideInInspector]
    public bool ownerChangedThisFrame = false;

    /// <summary>
    /// Timespan the ball is without owner
    /// </summary>
    public float withoutOwnerTimespan = 0;

    /// <summary>
    /// Date  since which the owner isn't defined (when it starts to count the withoutOwnerTimespan value)
    /// </summary>
    public float timeSinceWhichHaveNoOwnerAnymore = 0;

    /// <summary>
    /// Enum with the states of the ball
    /// normal or supershooting
    /// </summary>
    public enum BallState { normal, super }

    /// <summary>
    /// Current state of the ball
    /// </summary>
    public BallState currentBallState = BallState.normal;

    /// <summary>
    /// Date in which the owner has changed
    /// </summary>
    public float timeOwnerChanged = 0f;

    private GameObject previousOwner = null;

    /// <summary>
    /// SuperShootEffects active to show the ball flying in case of supershooting
    /// Fire / Electric / Ice
    /// </summary>
    public List<GameObject> superShootEffects;

    /// <summary>
    /// BallEffectController component shortcuts in the superShootEffects ones
    /// </summary>
    public List<BallEffectController> ballEffectControllers;

    /// <summary>
    /// Property which determines if the ball is out of the field at this moment or not
    /// </summary>
    public bool ballMovedOutOfField = false;

    /// <summary>
    /// Given the position it had in the previous frame. It helps to know whether the ball has stopped moving
    /// OUT of the field
    /// </summary>
    private Vector3 prevFramePosition;

    /// <summary>
    /// Moment in which the ball has left the field
    /// </summary>
    [HideInInspector] 
    public float timeBallMovedOutOfField;

    /// <summary>
    /// The side of the field in which the ball got outside of it
    /// </summary>
    [HideInInspector] 
    public BallOutOfFieldSide currentBallOutOfFieldSide;

    /// <summary>
    /// The position where the ball went out of the field (this is used to know in which position i have to put the throw in)
    /// </summary>
    public Vector3 movedOutOfFieldPosition;

    /// <summary>
    /// Time since which i reenabled the player collisions with the ball again
    /// Initialized at 0 avoiding multiple recall of that
    /// </summary>
    private float timeLastReenabledCollisionsWithBall = 0;

    /// <summary>
    /// Throw in position where the ball has been placed to do the throw in moment
    /// </summary>
    [HideInInspector]
    public Vector3 throwInPosition = Vector3.zero;

    /// <summary>
    /// Corner kick position where the ball has been placed to do the cornerKick moment
    /// </summary>
    [HideInInspector]
    public Vector3 cornerKickPosition = Vector3.zero;

    /// <summary>
    /// Property which determines if the ball is or not in use getting back physically to the field
    /// after an out of fields situation
    /// </summary>
    public bool _executingGetBallBackInField = false;

    /// <summary>
    /// Speed of the ball when a supershot is playing
    /// </summary>
    [HideInInspector]
    public float ballSuperShotFlyingSpeed = 2.5f;

    /// <summary>
    /// Time since which we are not reenabling all the player colliders
    /// </summary>
    private float timeLastReenabledAllPlayerColliders = 0;

    /// <summary>
    /// I use this to know when the player particles are already instantiated. It restricts the
    /// use of destroy in normal players many times in the execution. Only once
    /// </summary>
    public bool playerInstantiatedParticlesEnabled = false;

    [HideInInspector] 
    public bool isMobile = true;

    /// <summary>
    /// The current facing direction of the ball (to left or to right side) it can be
    /// left,right or center
    /// </summary>
    public FacingDirection currentFacingDirection;

    /// <summary>
    /// With the previous frame position I figure out the current facing direction 
    /// or if it is in movement
    /// </summary>
    private Vector3 previousFramePos;

    /// <summary>
    /// Player who currently owns the ball
    /// </summary>
    public GameObject owner;

    /// <summary>
    /// Player currently selected for the human input
    /// </summary>
    public GameObject inputPlayer;

    /// <summary>
    /// Input player of the previous selection step
    /// </summary>
    public GameObject lastInputPlayer;

    /// <summary>
    /// shadow of the ball
    /// </summary>
    public Transform shadowBall;

    /// <summary>
    /// blob with the nick of the player selected by Team1
    /// </summary>
    public Transform blobPlayerSelectedTeam1;

    /// <summary>
    /// blob with the nick of the player selected by Team2
    /// </summary>
    public Transform blobPlayerSelectedTeam2;

    /// <summary>
    /// Time accumulated since the selection was last updated
    /// </summary>
    public float timeToSelectAgain;

    /// <summary>
    /// Player candidate to be selected (and old player if the new one is already selected, until the new becomes legacy)
    /// Px. Player A and Player B, if A selected, B selected, A isCandidate and B is NOT CANDIDATE.
    /// Until C Player marks B as legacy and A and B are not candidates and C is selected
    /// </summary>
    public GameObject lastCandidatePlayer;

    /// <summary>
    /// horizontal factor
    /// </summary>
    [HideInInspector] public float fHorizontal;

    /// <summary>
    /// vertical factor
    /// </summary>
    [HideInInspector] public float fVertical;

    /// <summary>
    /// joystick (used in standard mode)
    /// </summary>
    public Joystick_Script joystick;

    /// <summary>
    /// to get players
    /// </summary>
    public CoreGame coreGame;

    private bool _isPassing = false;

    /// <summary>
    /// Must be set whenever isPassing is true, because FixedUpdate reads it on every step.
    /// </summary>
    [HideInInspector]
    public Transform passingDest;

    /// <summary>
    /// Player who last touched the ball
    /// </summary>
    public Player playerWhoLastTouchedBall; 

    private TeamOption _teamWhichLastTouchedBallBeforeItWentIntoOut;

    private bool _movingRightwards = false; 

    private bool _movingLeftwards = false; 

    /// <summary>
    /// Time since we call to toggle the camera thingy, because we
    /// only want to restart the counter and so on ONCE when the
    /// ball has gone out of fields or the ball is back again!!!!!!
    /// </summary>
    private float timeCamResetFixWasTriggered;

    /// <summary>
    /// Property which is designed to avoid to call more than once the 'toogleCamThingy'
    /// method with the timeCamResetFixWasTriggered being updated
    /// </summary>
    private bool wasBallOutOfFieldInPrevFrame = false;

    #endregion PROPERTIES

    #region METHODS

    /// <summary>
    /// Floor height used when placing the ball for throw-ins and corners.
    /// </summary>
    private float ballOnFloorY = 0.2486358f;

    /// <summary>
    /// I use this method to restore the previous values after game has been paused
    /// and the ball goes back to its initial start of thge game position
    /// </summary>
    public void SetToInitialState()
    {
        owner = null;

        _executingGetBallBackInField = false;

        // Returning the ball to its initial start position and rotation
        transform.position = initialPosition;
        transform.eulerAngles = initialRotation;

        // Stops a pending DisableSuperShotTweenInASec and any camera restore invoke from firing
        // after the reset.
        StopAllCoroutines();
        CancelInvoke();

        ballMovedOutOfField = false;

        // Clearing this stops the pass force applied in FixedUpdate.
        isPassing = false;

        // SetState(normal) makes the rigidbody non-kinematic, so the kinematic reset below has to
        // come after this call.
        SetState(BallState.normal);

        iTween.Stop(this.gameObject);

        shadowBall.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
        shadowBall.rotation = Quaternion.identity;

        // In joypad mode, physics and the collider are left untouched.
        if (!Blackbox.isInuseAsJoypadMode)
        {
            //Enable collider
            collider.enabled = true;

            //Disable physics
            rigidbody.isKinematic = true;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.Sleep();
        }
    }

    /// <summary>
    /// To change the state of the ball to two: normal - super
    /// </summary>
    public void SetState(Ball.BallState newState, int forcedIndex = -1)
    {
        currentBallState = newState;

        //If target state is superShooting, go ahead
        if (newState == BallState.super)
        {
            if (!Blackbox.isInuseAsJoypadMode)
            {
                //Enanching the ball for supershooting (not itPassing..)
                GetComponent<SphereCollider>().radius = 0.57f;

                // Both team arrays are walked with the length of playersLocal, so playersVisit
                // must be at least as long.
                for (int i = 0; i < coreGame.playersLocal.Length; i++)
                {
                    coreGame.playersLocal[i].SetCollisionsWithBallEnabled(true);
                    coreGame.playersVisit[i].SetCollisionsWithBallEnabled(true);
                }
            }

            //Active at random. One of the available effects in the supershoot list
            if (forcedIndex == -1)
                superShotTargetIndex = Random.Range(0, superShootEffects.Count);
            else
                superShotTargetIndex = forcedIndex;

            //Active the chosen super shoot gameobject
            superShootEffects[superShotTargetIndex].SetActive(true);

            //References to his controller script
            ballEffectControllers[superShotTargetIndex].thisIsCurrentEffect = true;

            // Indices 0, 1 and 4 map to Burning, Electrifying and Icing. Any other index, such as
            // 2 or 3, gives Default.
            if (superShotTargetIndex == 0)
                currentSuperShotType = SuperShotType.Burning;
            else if (superShotTargetIndex == 1)
                currentSuperShotType = SuperShotType.Electrifying;
            else if (superShotTargetIndex == 4)
                currentSuperShotType = SuperShotType.Icing;
            else
                currentSuperShotType = SuperShotType.Default;


        }
        else
        {
            GetComponent<SphereCollider>().radius = 0.51f;

            iTween.Stop(this.gameObject);
            for (int i = 0; i < superShootEffects.Count; i++)
            {
                if (i <= superShootEffects.Count - 1)
                    ballEffectControllers[i].thisIsCurrentEffect = false;
            }

            // The normal state always returns the rigidbody to dynamic physics.
            rigidbody.isKinematic = false;
        }
    }

    /// <summary>
    /// When set back to false, reenables the collisions of all the players with the ball
    /// </summary>
    public bool executingGetBallBackInField
    {
        get
        {
            return _executingGetBallBackInField;
        }
        set
        {
            // Collisions are reenabled only when the flag goes from true to false, and at most
            // once per second. A second clearing within that second just stores the value.
            if (_executingGetBallBackInField == true && value == false)
            {
                //I check that this timelaps is wounded in another resolution since the
                //last execution one, else i mark the ball as 'executingGetBallBackInField'
                //again imediatelly
                if (Time.time > timeLastReenabledCollisionsWithBall + 1f)
                {
                    timeLastReenabledCollisionsWithBall = Time.time;

                    for (int i = 0; i < coreGame.playersLocal.Length; i++)
                    {
                        coreGame.playersLocal[i].SetCollisionsWithBallEnabled(true);

                        coreGame.playersVisit[i].SetCollisionsWithBallEnabled(true);
                    }
                }
            }

            _executingGetBallBackInField = value;
        }
    }

    public void ReenableAllPlayerColliders()
    {
        //I check that this timelaps is wounded in another resolution since the
        //last execution one, else i mark the ball as 'executingGetBallBackInField'
        //again imediatelly
        if (Time.time > timeLastReenabledAllPlayerColliders + 2f)
        {
            timeLastReenabledAllPlayerColliders = Time.time;

            for (int i = 0; i < coreGame.playersLocal.Length; i++)
            {
                coreGame.playersLocal[i].SetCollisionsWithBallEnabled(true);

                coreGame.playersVisit[i].SetCollisionsWithBallEnabled(true);
            }
        }
    }



    /// <summary>
    /// To set the boolean value about the pass
    /// (I do it in this way to keep it in the inspector)
    /// </summary>
    public bool isPassing
    {
        get {
            return _isPassing;
        }
        set {

            _isPassing = value;
        }
    }

    /// <summary>
    /// To know the player who is pressing the ball
    /// </summary>
    public GameObject playerPressing { get; set; }

    /// <summary>
    /// Awake runs even on a disabled component, so this guard is what skips the setup.
    /// </summary>
    private void Awake()
    {
        // Skip the initialization when the component is disabled
        if (!enabled)
            return;

        //First getting the coreGame from the scene
        coreGame = FindObjectOfType(typeof(CoreGame)) as CoreGame;

        //I wanna prevent the ball will start to be passed if a leg is blocking it...
        isPassing = false;

        //Getting the shadow ball
        shadowBall = GameObject.FindGameObjectWithTag("ShadowBall").transform;

        isMobile = true;
    }

    // Use this for initialization
    void Start()
    {
        owner = null;
        initialPosition = transform.position;
        initialRotation = transform.eulerAngles;

        if (GameObject.FindGameObjectWithTag("joystick"))
        {
            joystick = GameObject.FindGameObjectWithTag("joystick").GetComponent<Joystick_Script>();
        }

        // Only the owner of this view removes its buffered RPCs.
        if (PhotonNetwork.connected && photonView.isMine)
            PhotonNetwork.RemoveRPCs(photonView);

    }

    void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        // Gives every player, the camera, the goals and the pass and shoot components a reference
        // to this ball.
        foreach (GameObject p in coreGame.players)
        {
            p.GetComponent<Player>().Ball = this;
               
        }

        foreach (GameObject o in coreGame.oponents)
        {
            o.GetComponent<Player>().Ball = this;
        }
        coreGame.Ball = this;
        coreGame.GetComponent<MyCamera>().Ball = this;

        Goal[] goals = FindObjectsOfType(typeof(Goal)) as Goal[];

        foreach (Goal g in goals)
        {
            g.Ball = this;

        }

        // Shoot is assigned only when a Pass exists, and it is then assumed to exist too.
        if (FindObjectOfType(typeof(Pass)) as Pass != null)
        {
            (FindObjectOfType(typeof(Pass)) as Pass).Ball = this;
            (FindObjectOfType(typeof(Shoot)) as Shoot).Ball = this;
        }

    }

    /// <summary>
    /// Called when the ball enters a particular collider
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        //If the script is not being executed, exit
        if (Blackbox.isInuseAsJoypadMode)
            return;

        //I ignore physic collisions till this value gets to false
        if (executingGetBallBackInField)
            return;

        //If the ball touches a shield during the supershot, disable supershot
        if (currentBallState == BallState.super && other.gameObject.tag == "bubbleShieldHitTrigger")
        {
            //This is the player who is launched away by the ball
            Player targetPlayer = other.gameObject.transform.parent.parent.parent.gameObject.GetComponent<Player>();

            //This holds the time since the desactivation takes place. SO only works when the specific time laps has been passed
            //This is due to we are using desactivation in onTrigger.
            if (coreGame.playerWhoTriggeredSuperShot != targetPlayer || Time.time > supershotOffsetTime + 0.9f)
            {
                iTween.Stop(gameObject);

                //Update the supershot offset time to the current one
                supershotOffsetTime = Time.time;

                playerWhoLastTouchedBall = targetPlayer;
                TeamWhichLastTouchedBallBeforeItWentIntoOut = playerWhoLastTouchedBall.gameObject.tag == "PlayerTeam1" ? TeamOption.team1 : TeamOption.team2;

                if (isAngledSuperShot)
                {
                    // The direction sign is flipped on each reflection, and the reflecting player
                    // becomes the new shooter, so the ball can be reflected back again.
                    supershotDirection = supershotDirection * (-1f);
                    coreGame.playerWhoTriggeredSuperShot = playerWhoLastTouchedBall;

                    // An angled shot flies to a world point 60 units along the ball's backward
                    // axis. A straight shot flies 55 units along x in the new direction, at height
                    // 1.68.
                    iTween.MoveTo(
                        this.gameObject,

                        iTween.Hash("position", transform.forward * (-60), "islocal", false, "time", ballSuperShotFlyingSpeed, "easetype", "linear")
                        );
                }
                else
                {
                    supershotDirection = supershotDirection * (-1f);
                    coreGame.playerWhoTriggeredSuperShot = playerWhoLastTouchedBall;

                    iTween.MoveTo(
                        this.gameObject,

                        iTween.Hash("position", new Vector3(transform.position.x + (55f * supershotDirection), 1.68f, transform.position.z), "islocal", false, "time", ballSuperShotFlyingSpeed, "easetype", "linear")
                        );
                    }

                if (targetPlayer != null)
                {
                    //« The possible statuses which can trigger this function in this call are:
                    //« FouledType.Burned OR FouledType.Electrified OR FouledType.Iced OR FouledType.Default
                    FouledType selectedFouledShockType = FouledType.Default;
                    // Each supershot type maps to its foul type. Default stays Default.
                    if (currentSuperShotType == SuperShotType.Burning)
                        selectedFouledShockType = FouledType.Burned;
                    else if (currentSuperShotType == SuperShotType.Electrifying)
                        selectedFouledShockType = FouledType.Electrified;
                    else if (currentSuperShotType == SuperShotType.Icing)
                        selectedFouledShockType = FouledType.Iced;

                //Dramatizes the ball bounce
                targetPlayer.TriggerFouled(selectedFouledShockType, true);
                }
            }
        }
    }

    /// <summary>
    /// To know if the owner (current player controlled) 
    /// is from the HumanPlayerTeam OR the AI controlled team
    /// </summary>
    /// <returns><c>true</c>, if is from team 1 was ownered, <c>false</c> otherwise.</returns>
    public bool OwnerIsHumanPlayerFromTeam1()
    {
        bool result = false;

        // Team1 owners carry the PlayerTeam1 tag. An owner without a Player component, such as a
        // keeper, gives false.
        if (owner != null && owner.tag == "PlayerTeam1")
        {
            if (owner.GetComponent<Player>())
            {
                if (owner.GetComponent<Player>().isPlayerControlled)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// To know if the owner (current player controlled) 
    /// is from the HumanPlayerTeam OR the AI controlled team
    /// </summary>
    /// <returns><c>true</c>, if is from team 2 was ownered, <c>false</c> otherwise.</returns>
    public bool OwnerIsHumanPlayerFromTeam2()
    {
        bool result = false;

        // Team2 owners carry the OponentTeam tag.
        if (owner != null && owner.tag == "OponentTeam")
        {
            if (owner.GetComponent<Player>())
            {
                if (owner.GetComponent<Player>().isPlayerControlled)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// To know if the owner (current player controlled) 
    /// is a Human player or not at all
    /// </summary>
    /// <returns><c>true</c>, if you is human player 
    /// was owned, <c>false</c> otherwise.</returns>
    public bool OwnerIsHumanPlayer()
    {
        bool result = false;

        if (owner != null)
        {
            if (owner.GetComponent<Player>())
            {
                if (owner.GetComponent<Player>().isPlayerControlled)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// To know if the owner (current player controlled) is from the same team of a given player
    /// </summary>
    /// <returns><c>true</c>, The owner is from the same team of a given player, <c>false</c> otherwise.</returns>
    public bool OwnerIsFromMyTeam(Player playerWhoWantsToKnow)
    {
        bool result = false;

        // Compares tags only. playerWhoWantsToKnow must not be null whenever the ball has an
        // owner.
        if (owner != null && playerWhoWantsToKnow.gameObject.tag == owner.tag)
        {
            if (owner.GetComponent<Player>())
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// To know if the owner (current player controlled) 
    /// is from the HumanPlayerTeam OR the AI controlled team
    /// </summary>
    /// <returns><c>true</c>, if is from team 1 was ownered, <c>false</c> otherwise.</returns>
    public bool OwnerIsTeam1()
    {
        bool result = false;

        if (owner != null && owner.tag == "PlayerTeam1")
        {
            if (owner.GetComponent<Player>())
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// To know if the owner (current player controlled) 
    /// is from the HumanPlayerTeam OR the AI controlled team
    /// </summary>
    /// <returns><c>true</c>, if is from team 2 was ownered, <c>false</c> otherwise.</returns>
    public bool OwnerIsTeam2()
    {
        bool result = false;

        if (owner != null && owner.tag == "OponentTeam")
        {
            if (owner.GetComponent<Player>())
            {
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// To know if the owner (current player controlled) 
    /// is from a team with human players
    /// </summary>
    /// <returns><c>true</c>, if the owner's team has human players, <c>false</c> otherwise.</returns>
    public bool OwnerIsTeamWithHumanPlayers()
    {
        bool result = false;

        if (owner != null)
        {
            if (owner.GetComponent<Player>())
            {
                Player retrievedPlayer = owner.GetComponent<Player>();
                if (retrievedPlayer.IsAHumanPlayerInMyTeam)
                {
                    result = true;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// To set the team which has last touched the ball before it gets out of field
    /// </summary>
    public TeamOption TeamWhichLastTouchedBallBeforeItWentIntoOut
    {
        get
        {
            return _teamWhichLastTouchedBallBeforeItWentIntoOut;
        }
        set
        {
            // While the ball is out, writes are ignored, so touches after the ball crosses the
            // line cannot change which team is charged with the out.
            if (ballMovedOutOfField == false)
                _teamWhichLastTouchedBallBeforeItWentIntoOut = value;
        }
    }

    /// <summary>
    /// To know if the ball is moving rightwards
    /// </summary>
    public bool movingRightwards
    {
        get
        {
            return _movingRightwards;
        }
    }

    /// <summary>
    /// To know if the ball is moving leftwards
    /// </summary>
    public bool movingLeftwards
    {
        get
        {
            return _movingLeftwards;
        }
    }

    void LateUpdate()
    {
        // If the user is in joystick mode, exit
        if (Blackbox.isInuseAsJoypadMode)
            return;

        if (!coreGame.matchIsRunning)
            return;

        // To keep the shadow ball positioned in the floor
        shadowBall.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
        shadowBall.rotation = Quaternion.identity;

        // Keeps the ball from sinking below floor height. This runs after all Update movement.
        if (transform.position.y < 0.2486359f)
            transform.position = new Vector3(transform.position.x, 0.2486359f, transform.position.z);


    }

    void Update()
    {
        // If the user is in joystick mode, exit
        if (Blackbox.isInuseAsJoypadMode)
            return;

        // A fallback that restores the camera zoom two seconds after the last out trigger, once
        // the ball is back in play.
        if (Time.time > timeCamResetFixWasTriggered + 2f &&
            ballMovedOutOfField == false &&
            wasBallOutOfFieldInPrevFrame == false)
        {
            //I let the cam controller return to its normal state of operation
            camController.forceZoomOutLessNow = false;
        }

        //If the owner of the ball is fouled, remove the owner from the ball
        if (owner && owner.GetComponent<Player>() && owner.GetComponent<Player>().fouled)
        {
            owner = null;
        }

        if (!coreGame.matchIsRunning)
            return;

        // Owner changes are detected here by comparison, so an owner set anywhere else is noticed
        // on the next Update. ownerChangedThisFrame stays true for exactly that one frame.
        if (owner != previousOwner)
        {
            ownerChangedThisFrame = true;

            if (ballMovedOutOfField == false && executingGetBallBackInField == false)
            {
                //After realizing that the owner wasn't null I establish with this
                //Wich team last touched the ball (very useful for throw ins, cornerkicks, passes, etc)
                if (owner != null)
                {
                    if (owner.GetComponent<Player>())
                    {
                        playerWhoLastTouchedBall = owner.GetComponent<Player>();
                        TeamWhichLastTouchedBallBeforeItWentIntoOut = owner.gameObject.tag == "PlayerTeam1" ? TeamOption.team1 : TeamOption.team2;
                    }

                    if (owner.GetComponent<GoalKeeper>())
                    {
                        // A keeper tagged GoalKeeper counts as team1 and any other keeper as
                        // team2. This matches the tag mapping in OnCollisionEnter.
                        TeamWhichLastTouchedBallBeforeItWentIntoOut = owner.gameObject.tag == "GoalKeeper" ? TeamOption.team1 : TeamOption.team2;
                    }
                }
            }

            //Set last frame where changes were made
            timeOwnerChanged = Time.time;


            //First contact of a human player with the ball
                if (playerHadFirstBallContact == false)
                    if (OwnerIsHumanPlayer()) //The owner is human player, so the game recognizes the player has contacted with the ball
                        playerHadFirstBallContact = true;

            // The ownerless timer starts only on a change to null.
            if (owner == null)
                timeSinceWhichHaveNoOwnerAnymore = Time.time;

            //The owner has changed, so the old one has to be substituted for this one
            previousOwner = owner;
        }
        else
        {
            ownerChangedThisFrame = false;
        }

        // This is recomputed every frame, including while the ball is owned. It always counts from
        // the last moment the ball became free.
        withoutOwnerTimespan = Time.time - timeSinceWhichHaveNoOwnerAnymore;

        //Where is the ball going
        currentFacingDirection = FacingDirection.center;
        if (this.transform.position.x > previousFramePos.x)
        {
            _movingRightwards = true;
            _movingLeftwards = false;
        }

        if (this.transform.position.x < previousFramePos.x)
        {
            _movingRightwards = false;
            _movingLeftwards = true;
        }

        // When x is unchanged, both flags are cleared. Only x movement is considered.
        if (this.transform.position.x == previousFramePos.x)
        {
            _movingRightwards = false;
            _movingLeftwards = false;
        }

        //Updating previous frame position
        previousFramePos = this.transform.position;

        //Set position of selectors

        fVertical = 0;
        fHorizontal = 0;

        if (coreGame.GetState() == CoreGame.InGameState.TRAINING)
        {
            inputPlayer = coreGame.players[0];

            blobPlayerSelectedTeam1.transform.position = new Vector3(inputPlayer.transform.position.x, inputPlayer.transform.position.y + 0.1f, inputPlayer.transform.transform.position.z);
        }

        if (coreGame.GetState() == CoreGame.InGameState.PLAYING)
        {
            ActivateNearestPlayer();

            // Opponent selection runs only while the ball is free or held by a human-controlled
            // player.
            if (!owner || OwnerIsHumanPlayer()) ActivateNearestOponent();
        }
    }

    /// <summary>
    /// To disable the supershot when it has to disappear
    /// </summary>
    public void DisableSuperShotTween()
    {
        iTween.Stop(gameObject);
    }

    public IEnumerator DisableSuperShotTweenInASec()
    {
        // Waits one second, then returns the ball to the normal state. StopAllCoroutines here or
        // in the out handling cancels it.
        yield return new WaitForSeconds(1f);

        DisableSuperShotTween();
        SetState(BallState.normal);
    }

    /// <summary>
    /// Restores the zoom only if the ball is not out now and was not out in the previous frame.
    /// Otherwise the two second check in Update does it later.
    /// </summary>
    private void toggleCamThingy()
    {
        //If the ball is not out of the field
        //the ball zoom thingy is restored
        if (ballMovedOutOfField == false && wasBallOutOfFieldInPrevFrame == false)
        {
            //I let the cam controller return to its normal state of operation
            camController.forceZoomOutLessNow = false;
        }
    }

    /// <summary>
    /// Check if the ball is out of the field to mark it SO, keeping in mind not only the
    /// two sides of field I can use, but also the bounds of the stadium which are wider and
    /// control if the ball has left stadium divisory wall AND the specific zone of each party
    /// </summary>
    private void CheckIfBallIsOutOfField()
    {
        //If the ball is being repositioned into the field
        if (executingGetBallBackInField)
        {
            // The getting-back phase times out 15 seconds after it started. If the ball is still
            // outside the field bounds at that point and is in the super state, it is returned to
            // normal.
            if (Time.time > executingGetBallBackInFieldOffsetTime + 15f)
            {
                executingGetBallBackInField = false;

                //This checks have to be duplicated.. 
                if (
                              (transform.position.x <= Blackbox.fieldBoundsXMin)
                        || (transform.position.x >= Blackbox.fieldBoundsXMax)
                        || (transform.position.z <= Blackbox.fieldBoundsZMin)
                        || (transform.position.z >= Blackbox.fieldBoundsZMax)
                        || (transform.position.y < -0.12f)
                        || (transform.position.y > 39.97f)
                        ) 
                {
                    if (currentBallState == BallState.super)
                    {
                        SetState(BallState.normal);
                    }
                }
            }
        }

        if (executingGetBallBackInField == true)
            return;

        if (currentBallState == BallState.super)
        {
            // For 1.2 seconds after the last supershot touch, out detection is skipped, so a
            // reflected supershot is not counted as leaving the field.
            if (Time.time < supershotOffsetTime + 1.2f)
                return;
        }

        // True when limits are surpassed
        bool outCondition = false; 
        // The scenery decides whether the field bounds or the wider stadium bounds mark an out.
        // The height limits are the same in both cases.
        if (SceneriesController.instance.currentScenery.triggerOutOnBallOut)
        {
            if ((transform.position.x <= Blackbox.fieldBoundsXMin)
				|| (transform.position.x >= Blackbox.fieldBoundsXMax)
				|| (transform.position.z <= Blackbox.fieldBoundsZMin)
				|| (transform.position.z >= Blackbox.fieldBoundsZMax)
				|| (transform.position.y < -0.12f)
				|| (transform.position.y > 39.97f)
				) {
				outCondition = true;
			}
        }
        // Otherwise the wider stadium bounds are used
        else
        {
            if ((transform.position.x <= Blackbox.stadiumBoundsXMin)
				|| (transform.position.x >= Blackbox.stadiumBoundsXMax)
				|| (transform.position.z <= Blackbox.stadiumBoundsZMin)
				|| (transform.position.z >= Blackbox.stadiumBoundsZMax)
				|| (transform.position.y < -0.12f)
				|| (transform.position.y > 39.97f)
				)
            {
                outCondition = true;
            }
        }

        if (outCondition)
        {
            //If the ball wasn't out of field in the previous frame
            if (wasBallOutOfFieldInPrevFrame == false)
            {
                camController.forceZoomOutLessNow = true;

                //Invoke timer to toggle again the state of the things to recover all the things..
                CancelInvoke("toggleCamThingy");

                timeCamResetFixWasTriggered = Time.time;
                Invoke("toggleCamThingy", 2f);


                //Figure out which side of the field
                if (transform.position.z <= Blackbox.fieldBoundsZMin)
                    currentBallOutOfFieldSide = BallOutOfFieldSide.bottom;
                // Later checks overwrite earlier ones. A ball past both an x bound and a z bound
                // is therefore recorded as left or right, not top or bottom.
                if (transform.position.z >= Blackbox.fieldBoundsZMax)
                    currentBallOutOfFieldSide = BallOutOfFieldSide.top;
                if (transform.position.x <= Blackbox.fieldBoundsXMin)
                    currentBallOutOfFieldSide = BallOutOfFieldSide.left;
                if (transform.position.x >= Blackbox.fieldBoundsXMax)
                    currentBallOutOfFieldSide = BallOutOfFieldSide.right;
            }
        }

        if (outCondition)
            ballMovedOutOfField = true;

        // The exit position and time are captured once per out, on the frame it begins. Later
        // frames keep the first values.
        if (ballMovedOutOfField && !wasBallOutOfFieldInPrevFrame)
        {
            movedOutOfFieldPosition = transform.position;
            timeBallMovedOutOfField = Time.time;
        }

        wasBallOutOfFieldInPrevFrame = ballMovedOutOfField;
    }

    /// <summary>
    /// To get the player who is the closest from our myteamPlayers array
    /// </summary>
    /// <returns>The closest N p cfrom target player list to ball.</returns>
    /// <param name="myteamPlayers">Myteam players.</param>
    private Player ClosestNPCFromTargetPlayerListToBall(Player[] myteamPlayers)
    {
        Player result = null;

        float minMag = 100000000; //Bigger that the field ofc...
        for (int i = 0; i < myteamPlayers.Length; i++)
        {
            //The person should not be fouled or be a player (so it's an NPC)
            if (myteamPlayers[i].isPlayerControlled == false && myteamPlayers[i].fouled == false)
            {
                float tempMag = (myteamPlayers[i].gameObject.transform.position - transform.position).magnitude;
                if (tempMag < minMag)
                {
                    minMag = tempMag;
                    result = myteamPlayers[i];
                }
            }
        }


        // When no uncontrolled, unfouled player exists, the first entry is returned anyway, even
        // if it is controlled or fouled. An empty array throws here.
        if (result == null)
            result = myteamPlayers[0];


        return result;
    }

    /// <summary>
    /// Takes care of stages related to setting keeper as the current possessor of the ball
    /// </summary>
    public void BeGivenToClosestGoalie()
    {
        currentBallState = BallState.normal;

        GameObject GoaliePlayer;

        // The ball goes to the nearer keeper. On an exact tie, it goes to GoalieTeam2.
        if (Vector3.Distance(transform.position, coreGame.GoalieTeam1.transform.position) < Vector3.Distance(transform.position, coreGame.GoalieTeam2.transform.position))
            GoaliePlayer = coreGame.GoalieTeam1.gameObject;
        else
            GoaliePlayer = coreGame.GoalieTeam2.gameObject;


        // SetState(normal) also makes the rigidbody non-kinematic before the keeper is positioned.
        SetState(BallState.normal);


        DisableSuperShotTween();


        // Disable physics
        transform.localEulerAngles = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.Sleep();


        owner = GoaliePlayer;
        isPassing = false;

        // Sent the behaviour of the goal keeper to the initial position before placing the ball on it
        GoaliePlayer.transform.position = GoaliePlayer.GetComponent<GoalKeeper>().initial_Position;

        // Activate physics again
        rigidbody.isKinematic = false;

        // BallO is placed at 2 meter away from the Goalie. Just only two options possible here
        if (GoaliePlayer.GetComponent<GoalKeeper>() == coreGame.GoalieTeam1)
            transform.position = new Vector3(GoaliePlayer.GetComponent<GoalKeeper>().initial_Position.x - 2f, GoaliePlayer.transform.position.y, GoaliePlayer.transform.position.z + 0f);
        else
            transform.position = new Vector3(GoaliePlayer.GetComponent<GoalKeeper>().initial_Position.x + 2f, GoaliePlayer.transform.position.y, GoaliePlayer.transform.position.z + 0f);

        // The keeper is forced into STOLE_BALL only from RESTING or GO_ORIGIN_GOALKEEPER. Any
        // other state is left alone.
        if(GoaliePlayer.GetComponent<GoalKeeper>().GetState() == GoalKeeper.GoalKeeper_State.RESTING || GoaliePlayer.GetComponent<GoalKeeper>().GetState() == GoalKeeper.GoalKeeper_State.GO_ORIGIN_GOALKEEPER)
          GoaliePlayer.GetComponent<GoalKeeper>().SetState(GoalKeeper.GoalKeeper_State.STOLE_BALL);
    }

    // Physics are really triggered in the FixedUpdate step of the PhysicsLoop
    void FixedUpdate()
    {
        // If the user is in joystick mode, exit
        if (Blackbox.isInuseAsJoypadMode)
            return;

        if (!coreGame.matchIsRunning)
            return;

        //Every fixed frame of phsics we check that the ball is or not in a
        //In out situation marking the variables properly so that the user will be visualize it SO
        CheckIfBallIsOutOfField();

        //--------------------------------------------------------------------

        //While a field player owns the ball, the ball is kept at his feet
        //This considering that the goalkeeper also can own the ball
        if (owner && owner.GetComponent<GoalKeeper>() == null)
        {
            Player itsPlayer = owner.GetComponent<Player>();

            // The ball stays glued to a field player except while he tackles or during a throw-in
            // pass. Keeper owners never take this path.
            if (itsPlayer.GetState() != Player.Player_State.TACKLE)
            {
                if (itsPlayer.isThrowInPass == false)
                {
                    //Make the ball rotate
                    if (itsPlayer.currentAcceleration > 0.1f)
                    {
                        // The ball turns 20 degrees per physics step per unit of acceleration
                        // around the player's right axis. An acceleration of 0.5 gives 10 degrees
                        // per step.
                        transform.Rotate(itsPlayer.rotatedTransform.right * (20f * owner.GetComponent<Player>().currentAcceleration), Space.World);
                    }
                    else
                    {
                        //Ball go in the direction of Player
                        rigidbody.angularVelocity = Vector3.zero;
                    }

                    Transform playerTransform;
                    if (itsPlayer.flippedSpriteTransform != null)
                    {
                        //Change of player direction to front direction
                        playerTransform = itsPlayer.flippedSpriteTransform;

                        // With a flipped sprite, the ball sits 0.8 units along the sprite's
                        // negative right axis. Otherwise it sits 0.18 units along the player's
                        // right axis.
                        Vector3 tBall = owner.transform.position + playerTransform.right * (-1f) * 0.8f;

                        // Vector3.Lerp clamps its factor to the range 0 to 1, so a factor of 5.2
                        // places the ball on the target point in every physics step instead of
                        // easing toward it.
                        transform.position = Vector3.Lerp(transform.position, tBall, 5.2f);
                    }
                    else
                    {
                        //Change of player direction to front direction
                        playerTransform = itsPlayer.transform;

                        transform.position = Vector3.Lerp(transform.position, owner.transform.position + playerTransform.right * 0.18f, 5.2f); // Delay bola mas cerca del jugador
                    }

                    //The owner's capsule height is halved while he carries the ball
                    owner.GetComponent<CapsuleCollider>().height = owner.GetComponent<Player>().originalCapsuleHeight / 2;
                }
            }
        }

        //Adding movement to the passingball for the three passes
        if (isPassing)
        {
            //Impulse the ball toward the pass destination
            //I use the current length of the pass i have in the passingDest property to
            //know the longness of the pass and so the force module i have to apply in here to the ball

            Vector3 delta = passingDest.position - transform.position;
            float originalmagnitude = delta.magnitude;
            // normalized times magnitude is just delta, so the force grows with the remaining
            // distance. A destination 10 units away gives a force of 25.
            rigidbody.AddForce(delta.normalized * originalmagnitude * 2.5f);
        }

        // Right after a goal, the out of field state is cleared
        // IMPORTANT: timeGoalWasTriggeredLast is set into CoreGame
        if (coreGame.state == CoreGame.InGameState.PRE_GOAL || coreGame.state == CoreGame.InGameState.GOAL || coreGame.state == CoreGame.InGameState.PREPARE_TO_KICK_OFF)
        {
            // For 3 seconds after a goal, in these states, the out flags are cleared.
            // ballMovedOutOfField is kept while a getting-back phase runs. The flag clear goes
            // through the setter, which reenables player collisions.
            if (Time.time < coreGame.timeGoalWasTriggeredLast + 3)
            {
                if (!executingGetBallBackInField)
                    ballMovedOutOfField = false;
                executingGetBallBackInField = false;
            }

        }

        if (ballMovedOutOfField)
        {
            //This way the ball will be raytraced as useful for the throw in position only when..
            //-the ball has stopped his movement (Thanks to the variable prevFramePosition I know when it stops...
            //therefore the same position in distance, so the phisics loop allows me know that...)
            //OR
            //-a long-time has passed AND the ball is framed in a corner or in a bad corner and want a cornerKick
            if ((transform.position == prevFramePosition && Time.time > timeBallMovedOutOfField + 0.25f) ||
                (Time.time > timeBallMovedOutOfField + 3f) || //if you wait a lot of time since you know the ball went out
                (
                    (currentBallOutOfFieldSide == BallOutOfFieldSide.bottom || currentBallOutOfFieldSide == BallOutOfFieldSide.top) && 
                        Time.time > timeBallMovedOutOfField + 0.15f) || //This is for the error of the physics in the ball going rotating in ground.
                (
                    (movedOutOfFieldPosition.z < 3.903f || movedOutOfFieldPosition.z > 10.72f) && 
                    Time.time > timeBallMovedOutOfField + 0.15f
                )
            )
            {
                //in this frame retrieve the status to its original blackboxControlled point
                //and continue with the streamline of the game..
                ballMovedOutOfField = false;

                //current ball state must be normal while we deal wth the throw ins at least
                currentBallState = BallState.normal;

                // This also stops a pending DisableSuperShotTweenInASec and the toggleCamThingy
                // invoke. The zoom is then restored only by the two second check at the top of
                // Update.
                StopAllCoroutines();
                CancelInvoke();

                owner = null;

                // Only on entry into the getting-back phase are the timeout start recorded and all
                // player collisions turned off. This must run before the flag is set at 1306,
                // because once the flag is set this block is skipped.
                if (!executingGetBallBackInField)
                {
                    executingGetBallBackInFieldOffsetTime = Time.time;
                    for (int a = 0; a < coreGame.playersLocal.Length; a++)
                    {
                        //While the ball is being brought back into the field
                        //the collisions of all the players with the ball are disabled
                        coreGame.playersLocal[a].SetCollisionsWithBallEnabled(false);
                        coreGame.playersLocal[a].CancelAll();

                        coreGame.playersVisit[a].SetCollisionsWithBallEnabled(false);
                        coreGame.playersVisit[a].CancelAll();
                    }
                }

                // Setting the flag to true never reenables anything; only a change from true to
                // false does, in the setter.
                executingGetBallBackInField = true;

                SetState(BallState.normal);
                iTween.Stop(this.gameObject);

                //ThrowIn section
                if (currentBallOutOfFieldSide == BallOutOfFieldSide.bottom || currentBallOutOfFieldSide == BallOutOfFieldSide.top)
                {
                    //Calculate Position
                    throwInPosition = movedOutOfFieldPosition;

                    // Throw-ins are placed just outside the line: 1 unit below the bottom bound or
                    // 0.5 above the top bound.
                    float zPos = throwInPosition.z;
                    if (currentBallOutOfFieldSide == BallOutOfFieldSide.bottom)
                        zPos = Blackbox.fieldBoundsZMin - 1f;

                    if (currentBallOutOfFieldSide == BallOutOfFieldSide.top)
                        zPos = Blackbox.fieldBoundsZMax + 0.5f;

                    // x is clamped to stay 3 units inside each end. With bounds of -40 and 40, an
                    // exit at x = -45 becomes -37 and one at x = 12 stays 12.
                    throwInPosition = new Vector3(Mathf.Clamp(throwInPosition.x, Blackbox.fieldBoundsXMin + 3f, Blackbox.fieldBoundsXMax - 3f), ballOnFloorY, zPos);


                    //Now defining the player to manage the throw in ball
                    Player playerWhoManagesThrowIn = null;

                    //The throw in goes to the team which didn't touch the ball last
                    if (TeamWhichLastTouchedBallBeforeItWentIntoOut == TeamOption.team1)
                    {
                        //There's always someone to get the throw-in. Who is the closest player?
                        playerWhoManagesThrowIn = ClosestNPCFromTargetPlayerListToBall(coreGame.playersVisit);
                    }
                    else
                    {
                        playerWhoManagesThrowIn = ClosestNPCFromTargetPlayerListToBall(coreGame.playersLocal);
                    }

                    //Removing the collision with the ball
                    playerWhoManagesThrowIn.SetCollisionsWithBallEnabled(false);

                    //Now, and only now, I will set him in throw ball state
                    playerWhoManagesThrowIn.reachedThrowInPosition = false;
                    playerWhoManagesThrowIn.SetState(Player.Player_State.THROW_IN);
                }
                else
                {
                    // Team2 last touching sends play toward GoalieTeam1. An exit on the left side
                    // is then a corner; any other exit is a goal kick. The mirror case applies to
                    // team1 and the right side.
                    bool missedGoal = false;

                    GameObject GoaliePlayer;
                    //The goal kick goes to the keeper of the team which didn't touch the ball last
                    if (TeamWhichLastTouchedBallBeforeItWentIntoOut == TeamOption.team2)
                    {
                        GoaliePlayer = coreGame.GoalieTeam1.gameObject;
                        if (currentBallOutOfFieldSide == BallOutOfFieldSide.left)
                            missedGoal = true;
                    }
                    else
                    {
                        GoaliePlayer = coreGame.GoalieTeam2.gameObject;
                        if (currentBallOutOfFieldSide == BallOutOfFieldSide.right)
                            missedGoal = true;
                    }

                    if (missedGoal)
                    {
                        //When the ball gets here, variables of ballMovedOutOfField are setted
                        //and the ball is BETWEEN the correct side of the field already..
                        //so, taking that information in my advantage I get the x axis which
                        //the ball gets when it went out using only the direction it went out
                        //and the height at the moment. Finally I have to choose between the two possible ends
                        //then the result is a perfect corner kick positioning..

                        //Calculate Position
                        cornerKickPosition = movedOutOfFieldPosition;
                        float xPos = throwInPosition.x;
                        float zPos = throwInPosition.z;

                        if (currentBallOutOfFieldSide == BallOutOfFieldSide.left)
                            xPos = Blackbox.fieldBoundsXMin;
                        if (currentBallOutOfFieldSide == BallOutOfFieldSide.right)
                            xPos = Blackbox.fieldBoundsXMax;

                        // The corner is taken at the end of the goal line nearest the half where
                        // the ball left. An exit exactly on the center z goes to the ZMax corner.
                        if (movedOutOfFieldPosition.z >= coreGame.centerOfFieldTransform.position.z)
                            zPos = Blackbox.fieldBoundsZMax;
                        else
                            zPos = Blackbox.fieldBoundsZMin;

                        cornerKickPosition = new Vector3(xPos, ballOnFloorY, zPos);

                        //Now defining the player to manage the corner kick
                        Player playerWhoManagesCornerKick = null;

                        //The corner kick goes to the team which didn't touch the ball last
                        if (TeamWhichLastTouchedBallBeforeItWentIntoOut == TeamOption.team1)
                        {
                            //There's always someone to get the corner kick. Who is the closest player?
                            playerWhoManagesCornerKick = ClosestNPCFromTargetPlayerListToBall(coreGame.playersVisit);
                        }
                        else
                        {
                            playerWhoManagesCornerKick = ClosestNPCFromTargetPlayerListToBall(coreGame.playersLocal);
                        }

                        //Now, and only now, I will set him in corner kick state
                        playerWhoManagesCornerKick.reachedCornerKickPosition = false;
                        playerWhoManagesCornerKick.SetState(Player.Player_State.CORNER_KICK);

                    }
                    else
                    {
                        SetState(BallState.normal);

                        DisableSuperShotTween();

                        transform.localEulerAngles = Vector3.zero;
                        rigidbody.angularVelocity = Vector3.zero;
                        rigidbody.Sleep();

                        // Goal kick: the keeper becomes the owner and is moved to his initial
                        // position. The ball is placed 2 units in x in front of him: minus for
                        // GoalieTeam1, plus for the other keeper.
                        owner = GoaliePlayer;
                        isPassing = false;

                        // Sent the behaviour of the goal keeper to the initial position before placing the ball on it

						GoaliePlayer.transform.position = GoaliePlayer.GetComponent<GoalKeeper>().initial_Position;

                        // Activate physics again
                        rigidbody.isKinematic = false;

                        // BallO is placed at 2 meter away from the Goalie. Just only two options possible here
                        if (GoaliePlayer.GetComponent<GoalKeeper>() == coreGame.GoalieTeam1)
                            transform.position = new Vector3(GoaliePlayer.GetComponent<GoalKeeper>().initial_Position.x - 2f, GoaliePlayer.transform.position.y, GoaliePlayer.transform.position.z + 0f);
                        else
                            transform.position = new Vector3(GoaliePlayer.GetComponent<GoalKeeper>().initial_Position.x + 2f, GoaliePlayer.transform.position.y, GoaliePlayer.transform.position.z + 0f);

                        // Se fuerza la aparición del portero. Teniendo en cuenta que bien puede aparecer corriendo o en la porteria
                        // En este caso mejor le mostramos corriendo a por el Ball
                        if(GoaliePlayer.GetComponent<GoalKeeper>().GetState() == GoalKeeper.GoalKeeper_State.RESTING || GoaliePlayer.GetComponent<GoalKeeper>().GetState() == GoalKeeper.GoalKeeper_State.GO_ORIGIN_GOALKEEPER)
                            GoaliePlayer.GetComponent<GoalKeeper>().SetState(GoalKeeper.GoalKeeper_State.STOLE_BALL);
                    }
                }
            }
        }

        //We need the previous frame of the ball to know if it has stopped
        prevFramePosition = transform.position;
    }

    /// <summary>
    /// Those function call AI class or method of the closest player to the Blackbox.Ball OF MY TEAM
    /// that is who have the HUMANINPUT
    /// </summary>
    private void ActivateNearestPlayer()
    {
        GameObject candidatePlayer = null;

        //If the last input player and the last candidate are already known
        //the candidate is kept, cutting the fast changes between two or more
        //players that are too close to the ball
        if (inputPlayer != null && inputPlayer.tag == "PlayerTeam1" && lastInputPlayer != null && lastCandidatePlayer != null)
        {
            if (candidatePlayer == null)
            {
                candidatePlayer = lastCandidatePlayer;
            }

            return;
        }

        lastInputPlayer = inputPlayer;

        //---------------------------------------------

        //Probably candidate will be updated at this point
        //using the distance to the ball method...
        float minMag = 1000000;
        if (candidatePlayer == null)
        {

            foreach (GameObject p in coreGame.players)
            {
                Player retrievedPlayer = p.GetComponent<Player>();
                if (!retrievedPlayer.temporallyUnselectable)
                {
                    {
                        // The distance is measured in the ball's local space. Rotation does not
                        // change the magnitude, but the ball's scale does.
                        Vector3 delta = transform.InverseTransformPoint(p.transform.position);
                        float tempMag = delta.magnitude;

                        if (tempMag < minMag)
                        {
                            minMag = tempMag;
                            candidatePlayer = p;
                        }
                    }
                }
            }
        }

        timeToSelectAgain += Time.deltaTime;

        // Reselection happens at most every 0.5 s. In between, the previous candidate is kept.
        if (timeToSelectAgain > 0.5f)
        {
            if (candidatePlayer != null)
            {
                // The input player switches only to a player-controlled candidate, or to any
                // candidate when there is no previous one.
                if (candidatePlayer.GetComponent<Player>().isPlayerControlled ||
                lastCandidatePlayer == null)
                {
                    inputPlayer = candidatePlayer;
                }
            }

            timeToSelectAgain = 0;
        }
        else
        {
            candidatePlayer = lastCandidatePlayer;
        }

        //Keeping the last candidate
        lastCandidatePlayer = candidatePlayer;

        //For ball proper targeting, even if you wanna be playable mode (userValue) if the owner
        //of the ball is the opponent you are NOT considered owner of the ball, avoiding situation
        //that the selector could hang with the opponent owned ball
        if (inputPlayer != null && candidatePlayer && OwnerIsHumanPlayer())
        {
            // A switch to CONTROLLING is forced only when there was no previous input player or
            // candidate, and only from states that are not already an action.
            if ((lastInputPlayer == null) || lastCandidatePlayer == null)
            {

                //The user controlled player goes to the controlling state
                if (inputPlayer.GetComponent<Player>().GetState() != Player.Player_State.PASSING
                        && inputPlayer.GetComponent<Player>().GetState() != Player.Player_State.SHOOTING
                        && inputPlayer.GetComponent<Player>().GetState() != Player.Player_State.SUPERSHOOTING
                        && inputPlayer.GetComponent<Player>().GetState() != Player.Player_State.PICK_BALL
                        && inputPlayer.GetComponent<Player>().GetState() != Player.Player_State.CHANGE_DIRECTION
                        && inputPlayer.GetComponent<Player>().GetState() != Player.Player_State.TACKLE
                        && inputPlayer.GetComponent<Player>().GetState() != Player.Player_State.WAITING_FOR_PASS
                        && inputPlayer.GetComponent<Player>().isPlayerControlled)
                {
                    inputPlayer.GetComponent<Player>().SetState(Player.Player_State.CONTROLLING);
                }
            }
        }
            
    }

    /// <summary>
    /// Called when the ball collides with another collider
    /// </summary>
    private void OnCollisionEnter(Collision coll)
    {
        // If the user is in joystick mode, exit
        if (Blackbox.isInuseAsJoypadMode)
            return;

        //I ignore physic collisions till this value gets to false
        if (executingGetBallBackInField)
            return;

        //Push the carried ball away from the scenery
        if (coll.gameObject.tag == "Scenary" && owner)
            transform.position += coll.contacts[0].normal * GetComponent<SphereCollider>().radius * 1.5f;

        //Bounce sound with a volume relative to the impact
        if (coll.relativeVelocity.magnitude > 1f)
        {
            // Volume scales with impact speed: a relative speed of 15 gives 0.5, and only impacts
            // faster than 1 play a sound.
            GetComponent<AudioSource>().volume = coll.relativeVelocity.magnitude / 30f;
            GetComponent<AudioSource>().Play();
        }

        //Remember who touched the ball last
        if (currentBallState != BallState.super && !ballMovedOutOfField && !executingGetBallBackInField)
        {
            if (coll.gameObject.GetComponent<Player>())
                playerWhoLastTouchedBall = coll.gameObject.GetComponent<Player>();

            if (coll.gameObject.tag == "PlayerTeam1")
                TeamWhichLastTouchedBallBeforeItWentIntoOut = TeamOption.team1;
            else if (coll.gameObject.tag == "OponentTeam")
                TeamWhichLastTouchedBallBeforeItWentIntoOut = TeamOption.team2;
            else if (coll.gameObject.tag == "GoalKeeper")
                TeamWhichLastTouchedBallBeforeItWentIntoOut = TeamOption.team1;
            else if (coll.gameObject.tag == "GoalKeeper_Opponent")
                TeamWhichLastTouchedBallBeforeItWentIntoOut = TeamOption.team2;
        }
    }
    #endregion METHODS

    #region NETWORKING

    [PunRPC]
    void SetAllPlayersBall()
    {
       foreach (GameObject p in coreGame.players)
       {
           
           p.GetComponent<Player>().Ball = this;
       }
       foreach (GameObject o in coreGame.oponents)
       {
           
           o.GetComponent<Player>().Ball = this;
       }
        coreGame.Ball = this;
        coreGame.GetComponent<MyCamera>().Ball = this;

    }

    public void ChangeOwnerPhoton()
    {
        this.photonView.RequestOwnership();

    }

    /// <summary>
    /// Every ownership request is granted to the requesting player.
    /// </summary>
    public void OnOwnershipRequest(object[] viewAndPlayer)
    {
        PhotonView view = viewAndPlayer[0] as PhotonView;
        PhotonPlayer requestingPlayer = viewAndPlayer[1] as PhotonPlayer;
        view.TransferOwnership(requestingPlayer.ID);
    }

    public void SetOtherOwnerNull()
    {
        // Clears the owner on the other clients only. The local owner is kept.
        this.photonView.RPC("RPCSetOtherOwnerNull", PhotonTargets.Others);
    }

    [PunRPC]
    void RPCSetOtherOwnerNull()
    {
        this.owner = null;
    }

    /// <summary>
    /// change state in the Coregame state of the match
    /// </summary>
    public void ChangeStateInGame(CoreGame.InGameState _stateGame)
    {
        // The state is sent as an int and cast back on receipt.
        this.photonView.RPC("RPCChangeState", PhotonTargets.All, new object[] { (int)_stateGame });
    }
    [PunRPC]
    void RPCChangeState(int _stateG)
    {
        coreGame.SetState((CoreGame.InGameState)_stateG);
    }

    /// <summary>
    /// summ the result of the match
    /// </summary>
    public void SetScorer(int _local, int _visit)
    {
        // Sent to all clients, including this one.
        this.photonView.RPC("RPCSetScorer", PhotonTargets.All, new object[] {_local, _visit});
    }

    [PunRPC]
    void RPCSetScorer(int _local, int _visit, PhotonMessageInfo info)
    {
        coreGame.score_local = _local;
        coreGame.score_visiting = _visit;
    }

    /// <summary>
    /// send time of the match to all
    /// </summary>
    public void SetTime()
    {
        float _time = coreGame.scorerTime.timeMatch;

        // Broadcasts this client's match time to all clients, including itself.
        this.photonView.RPC("RPCSetTime", PhotonTargets.All, new object[] {_time});
    }

    [PunRPC]
    void RPCSetTime(float _time, PhotonMessageInfo info)
    {
        coreGame.scorerTime.timeMatch = _time;
    }
    #endregion NETWORKING
}
