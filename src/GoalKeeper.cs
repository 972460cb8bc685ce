/*
 * Runs an AI goalkeeper for a Unity match. Each Update drives a state machine over
 * GoalKeeper_State that chases the ball, walks back to the starting spot, dives, grabs and then
 * throws the ball to a teammate. OnCollisionStay moves the keeper into a grab state chosen by the
 * ball's local height, and during a dive it sets the despeje flag, which makes the dive cases take
 * the ball. Every grab ends in PASS_HAND, which starts the ExecutePassOut coroutine;
 * ExecuteGoBackAfterPassOut then sets GO_ORIGIN_GOALKEEPER, and reaching the origin sets RESTING.
 * Legacy Animation clips decide when states advance, while a sprite Animator shows the matching
 * pose, and dummyBall stands in for the hidden real ball while it is held.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GoalKeeper : MonoBehaviour {
    /// <summary>
    /// Index into headSprites, written by SetHead.
    /// </summary>
    [HideInInspector]
    public int headId;

	/// <summary>
	/// Filled in Start by FindObjectOfType, separately from the inspector field Ball. The code
	/// reads both fields for the same ball: for example, ReenableCollider uses this one and
	/// SetCollisionsWithBallEnabled uses Ball.
	/// </summary>
	private Ball ball;
    /// <summary>
    /// initialPositionR, initialRotationR and initialState are captured in Start and written back
    /// by SetToInitialState.
    /// </summary>
    private Vector3 initialPositionR;
    private Vector3 initialRotationR;
    private GoalKeeper_State initialState;
    public GameObject spaceHelmetGO;
	[HideInInspector]
	public float timeLastPassedBallOut;
    /// <summary>
    /// Vector from the ball to the chosen receiver, computed in ExecutePassOut. Its length also
    /// scales the throw force.
    /// </summary>
    private Vector3 passingBallOutDir;
	
    public SpriteRenderer spriteRenderer,
                          headSpriteRenderer;
    public List<Sprite> headSprites;
    public GameObject voxelPlayerContainer;
    public Spriteskinner spriteSkinner;

	/// <summary>
	/// Limits restarts of ReenableCollider in ExecutePassOut to one every 3 seconds.
	/// </summary>
	private float timeAtWhichLastTriggeredReenableCollisions;
	
	/// <summary>
	/// Shown in place of the real ball while the keeper holds it. The real ball's renderer is
	/// switched opposite to this object's active flag.
	/// </summary>
	public GameObject dummyBall;
	
	/// <summary>
	/// Its yaw is the facing used for movement in STOLE_BALL and GO_ORIGIN_GOALKEEPER. LateUpdate
	/// strips its pitch and roll every frame.
	/// </summary>
	public Transform rotatedTransform;

	[HideInInspector]
	public int lastTriggereddAnimId = -1;

	public Animator spriteAnimator;
	
    public AudioClip hitGround;
    public AudioClip kick;
    public string Name;
    public FacingDirection currentFacingDirection;
    /// <summary>
    /// Compared with the current position in Update to set currentFacingDirection.
    /// </summary>
    private Vector3 previousFramePos;
    public GoalKeeper_State state;	
    /// <summary>
    /// Set by OnCollisionStay when the ball touches the keeper during any of the four jump states.
    /// The jump cases then take the ball and throw it instead of chasing, and they clear the flag
    /// when the dive clip ends.
    /// </summary>
    private bool despeje;
    public enum GoalKeeper_State {
        RESTING,
        GO_ORIGIN_GOALKEEPER,
        STOLE_BALL,
        GET_BALL,
        GET_BALL_DOWN,
        GET_BALL_UP,
        UP_WITH_BALL,
        PASS_HAND,
        SAQUE_PUERTA,
        JUMP_LEFT,
        JUMP_RIGHT,
        JUMP_LEFT_RASO,
        JUMP_RIGHT_RASO
    }
    public Goal goal;
    public Transform centro_campo;
    public Ball Ball;
    /// <summary>
    /// Target point for GO_ORIGIN_GOALKEEPER, taken from the position at Start.
    /// </summary>
    public Vector3 initial_Position;
    /// <summary>
    /// If left unassigned, Start finds it by bone name.
    /// </summary>
    public Transform hand_bone;
    public CapsuleCollider capsuleCollider;
    public Rigidbody rigidbody;
	public Transform headTransform;
	/// <summary>
	/// Added per second in the chase states. Update first takes 1 per second off
	/// currentAcceleration and clamps it to 0..2, so with the default 4 it grows by about 3 per
	/// second while chasing.
	/// </summary>
	public float accelerationValue = 4f;
	private float currentAcceleration = 0.0f;
	private ParticleSystem smoke;
	/// <summary>
	/// Capsule radius used by OnCollisionEnter to push the keeper out of field players.
	/// </summary>
	private float radiusCapsule;
    /// <summary>
    /// Body rotation multiplied by head rotation, taken at Start. LateUpdate applies it after the
    /// look rotation, so the head keeps its rest orientation relative to the aim direction.
    /// </summary>
    private Quaternion initialRotation;
    public CoreGame coreGame;
	/// <summary>
	/// targetId must be a valid index into headSprites when a head renderer is assigned. Without a
	/// renderer, only the id is stored.
	/// </summary>
	public void SetHead(int targetId){
		headId = targetId;
		
		if(headSpriteRenderer){
	        headSpriteRenderer.sprite = headSprites[headId];
		}
	}

    /// <summary>
    /// Maps ids 0 to 26 to Animator state names and plays that state. Any other id plays nothing,
    /// but the Animator is still enabled. Unlike PlayAnimByName, this method does not update
    /// lastTriggereddAnimId. Ids 11 and 20 both play anim_crying.
    /// </summary>
    public void PlayAnimById(int targetAnimId){        
        string animName = string.Empty;
        spriteAnimator.enabled = true;

        if (targetAnimId == 0) { animName = "anim_idleStand"; }
        if (targetAnimId == 1) { animName = "anim_walking"; }
        if (targetAnimId == 2) { animName = "anim_crouch"; }
        if (targetAnimId == 3) { animName = "anim_bikeKick"; }
        if (targetAnimId == 4) { animName = "anim_shoot"; }
        if (targetAnimId == 5) { animName = "anim_tackle"; }
        if (targetAnimId == 6) { animName = "anim_slide"; }
        if (targetAnimId == 7) { animName = "anim_pass"; }
        if (targetAnimId == 8) { animName = "anim_throwInTop"; }
        if (targetAnimId == 9) { animName = "anim_throwInBottom"; }
        if (targetAnimId == 10) { animName = "anim_celebrationBananaDance"; }
        if (targetAnimId == 11) { animName = "anim_crying"; }
        if (targetAnimId == 12) { animName = "anim_walking_blink"; }
        if (targetAnimId == 13) { animName = "anim_idleStand_blink1"; }
        if (targetAnimId == 14) { animName = "anim_burning"; }
        if (targetAnimId == 15) { animName = "anim_electrified"; }
        if (targetAnimId == 16) { animName = "anim_iced"; }
        if (targetAnimId == 17) { animName = "anim_fouled"; }
        if (targetAnimId == 18) { animName = "anim_celebArmsRaisedWalking"; }
        if (targetAnimId == 19) { animName = "anim_idlesStandRedFacedCrying"; }
        if (targetAnimId == 20) { animName = "anim_crying"; }
        if (targetAnimId == 21) { animName = "anim_idleStandLookUp"; }
        if (targetAnimId == 22) { animName = "anim_idleStandRedFaced"; }
        if (targetAnimId == 23) { animName = "anim_goalie_upwards"; }
        if (targetAnimId == 24) { animName = "anim_goalie_downwards"; }
        if (targetAnimId == 25) { animName = "anim_goalie_prepForKick"; }
        if (targetAnimId == 26) { animName = "anim_goalieGrab"; }

        if (animName != string.Empty) {
            spriteAnimator.Play(animName);
        }        
    }

    /// <summary>
    /// Inverse of PlayAnimById. The state is played only when an Animator is assigned, but the id
    /// is recorded either way. Names outside the table leave lastTriggereddAnimId unchanged.
    /// </summary>
    private void PlayAnimByName(string animName) {
        if (spriteAnimator) {
            spriteAnimator.Play(animName);
        }
        int animId = -1;
        if (animName == "anim_idleStand") { animId = 0; }
        if (animName == "anim_walking") { animId = 1; }
        if (animName == "anim_crouch") { animId = 2; }
        if (animName == "anim_bikeKick") { animId = 3; }
        if (animName == "anim_shoot") { animId = 4; }
        if (animName == "anim_tackle") { animId = 5; }
        if (animName == "anim_slide") { animId = 6; }
        if (animName == "anim_pass") { animId = 7; }
        if (animName == "anim_throwInTop") { animId = 8; }
        if (animName == "anim_throwInBottom") { animId = 9; }
        if (animName == "anim_celebrationBananaDance") { animId = 10; }
        if (animName == "anim_crying") { animId = 11; }
        if (animName == "anim_walking_blink") { animId = 12; }
        if (animName == "anim_idleStand_blink1") { animId = 13; }
        if (animName == "anim_burning") { animId = 14; }
        if (animName == "anim_electrified") { animId = 15; }
        if (animName == "anim_iced") { animId = 16; }
        if (animName == "anim_fouled") { animId = 17; }
        if (animName == "anim_celebArmsRaisedWalking") { animId = 18; }
        if (animName == "anim_idlesStandRedFacedCrying") { animId = 19; }
        // anim_crying also matches at id 11, but this later test overwrites it, so that name
        // records 20.
        if (animName == "anim_crying") { animId = 20; }
        if (animName == "anim_idleStandLookUp") { animId = 21; }
        if (animName == "anim_idleStandRedFaced") { animId = 22; }
        if (animName == "anim_goalie_upwards") { animId = 23; }
        if (animName == "anim_goalie_downwards") { animId = 24; }
        if (animName == "anim_goalie_prepForKick") { animId = 25; }
        if (animName == "anim_goalieGrab") { animId = 26; }        

        if (animId != -1) {
            lastTriggereddAnimId = animId;
        }      
    }

    /// <summary>
    /// Skips the call while layer 0 is already in that state. Callers can therefore request the
    /// same animation every frame, and the id is only recorded when the state actually changes.
    /// </summary>
    private void PlaySpriteAnimatorAnim(string animName) {
        if (!IsPlayingAnimatorAnim(animName)) {
            PlayAnimByName(animName);
        }
    }

	/// <summary>
	/// smoke comes from Awake, so a ParticleSystem must exist on this object or its children.
	/// Starting the effect again while it plays is avoided. Stopping it is unconditional.
	/// </summary>
	private void SetSmokeEnabled(bool shouldBe){		
		if (shouldBe == true) {
			if (!smoke.isPlaying)
				smoke.Play ();
		} else {
			smoke.Stop ();
		}
	}

    /// <summary>
    /// initialState holds the inspector value of state, because Start captures it before forcing
    /// RESTING. The ball renderer comes back only if this keeper was the one that hid it.
    /// </summary>
    public void SetToInitialState(){
        transform.position = initialPositionR;
        transform.eulerAngles = initialRotationR;
        state = initialState;

		dummyBall.SetActive(false);
        SetBallRendererEnabled(true);
    }

	/// <summary>
	/// True for every ball state except super. A super ball still counts as grabbable when its shot
	/// type is Icing.
	/// </summary>
	private bool ballIsGrabbable {
		get {
			if (this.Ball.currentBallState != global::Ball.BallState.super)
				return true;
			else if (this.Ball.currentBallState == global::Ball.BallState.super && ball.currentSuperShotType == SuperShotType.Icing) // special case
				return true;

			return false;
		}
	}

    /// <summary>
    /// Ignores collisions with ball, so the ball doesn't "hit" the goalkeeper but keeps going inside the goal towards the net.
    /// </summary>
    public void SetCollisionsWithBallEnabled (bool shouldBe)
    {
        // Turns the capsule on if it was off, and leaves it on whichever way shouldBe goes.
        bool wasEnabled = capsuleCollider.enabled;
        if(!capsuleCollider.enabled){
          capsuleCollider.enabled = true;
        }
        if (shouldBe) {
            Physics.IgnoreCollision(capsuleCollider, Ball.collider, false);
            Physics.IgnoreCollision(Ball.collider, capsuleCollider, false);
        } else {
            Physics.IgnoreCollision(capsuleCollider, Ball.collider);
            Physics.IgnoreCollision(Ball.collider, capsuleCollider);
        }
    }

    /// <summary>
    /// Clears the keeper and ball ignore pair after waitTime seconds (default 1). ExecutePassOut
    /// starts it by name with 0.55, so the string overload of StopCoroutine can cancel a pending
    /// run first.
    /// </summary>
    private IEnumerator ReenableCollider(float waitTime = 1){
        yield return new WaitForSeconds(waitTime);
		Physics.IgnoreCollision(capsuleCollider, ball.collider, false);
		Physics.IgnoreCollision(ball.collider, capsuleCollider, false);
    }

    /// <summary>
    /// False when the ball is free, held by this keeper or held by its own team. Otherwise it
    /// compares straight-line distances to goal; for example, with the keeper 3 units from goal and
    /// the opponent 2.5 units away, it returns true.
    /// </summary>
    public bool EnemyWithBallIsCloserToGoalThanMe{
        get {
			bool value = false;

            if(!Ball.owner){return false;}
            if (Ball.owner && Ball.owner == gameObject) {
                return false;
            }
            if (Ball.owner && BallOwnerIsFromMyTeam) {
                return false;
            }

            float distanceToMyGoal = Vector3.Distance(transform.position, goal.transform.position);
            float distanceOwnerToMyGoal = Vector3.Distance(Ball.owner.transform.position, goal.transform.position);

            if(distanceOwnerToMyGoal < distanceToMyGoal){
                value = true;
            }

            return value;
        }
    }

    /// <summary>
    /// Teams come from tags: the "GoalKeeper" keeper sides with "PlayerTeam1", and any other keeper
    /// sides with "OponentTeam". Ball.owner must be non-null unless it is this object, so callers
    /// check it first.
    /// </summary>
    private bool BallOwnerIsFromMyTeam {
        get {
            return
                Ball.owner == gameObject ||
                (gameObject.tag == "GoalKeeper" && Ball.owner.gameObject.tag == "PlayerTeam1") ||
                (gameObject.tag != "GoalKeeper" && Ball.owner.gameObject.tag == "OponentTeam");
        }
    }

    /// <summary>
    /// Compares straight-line distances to the goal's position, and a tie returns false. It does
    /// not check ownership.
    /// </summary>
    public bool BallIsCloserToGoalThanMe {
        get {
            bool value = false;
            
            float distanceToMyGoal = Vector3.Distance(transform.position, goal.transform.position);
            float distanceBallToMyGoal = Vector3.Distance(Ball.transform.position, goal.transform.position);

            if(distanceBallToMyGoal < distanceToMyGoal){
                value = true;
            }

            return value;
        }
    }

	public GoalKeeper_State GetState(){
		return state;
	}
	
	/// <summary>
	/// Only replaces the state. Collider shape, despeje and running clips set by the previous case
	/// carry over into the next Update.
	/// </summary>
	public void SetState(GoalKeeper_State _state){
		state = _state;
	}

    /// <summary>
    /// smoke must be fetched before Start calls SetSmokeEnabled. GetComponentInChildren searches
    /// this object itself as well as its children.
    /// </summary>
    void Awake()
    {
        smoke = GetComponentInChildren<ParticleSystem>();
        SetSmokeEnabled(false);
    }

    /// <summary>
    /// Depth-first, pre-order search that returns the first transform with this exact name, or
    /// null. The root is tested first, then child 0's whole subtree, then child 1's.
    /// </summary>
    private Transform SearchHierarchyForBone(Transform current, string name) {
        if (current.name == name)
		{
			return current;
		}
		for (int i = 0; i < current.childCount; ++i)
		{
			Transform found = SearchHierarchyForBone(current.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
    }
		
    // Use this for initialization
    void Start () {        
		// One Blackbox flag picks the visuals: both sprite renderers are off when the voxel
		// container is active, and the reverse when it is not.
		spriteRenderer.enabled = !Blackbox.shouldShowVoxel3DCharacters;
		headSpriteRenderer.enabled = !Blackbox.shouldShowVoxel3DCharacters;
		voxelPlayerContainer.SetActive(Blackbox.shouldShowVoxel3DCharacters);
		// Captured before the state is forced to RESTING below, so initialState keeps the
		// inspector's value.
		initialPositionR = transform.position;
		initialRotationR = transform.eulerAngles;
		initialState = state;

        SetSmokeEnabled(false);

        ball = FindObjectOfType<Ball>();
        // The starting height, which LateUpdate writes back every frame.
        altura = transform.position.y;	
		// An inspector-assigned hand bone is kept. headTransform is always searched for and
		// overwritten, and it must be found because it is used at the end of Start.
		if(!hand_bone){
        	hand_bone = SearchHierarchyForBone(transform, "Bip001 R Hand");
		}
        headTransform = SearchHierarchyForBone(transform, "Bip001 Head");
        // Read from GetComponent, not from the capsuleCollider field.
        radiusCapsule = GetComponent<CapsuleCollider>().radius;

        initial_Position = transform.position;
        state = GoalKeeper_State.RESTING;
        // Each named clip must exist in the legacy Animation component, because a missing name
        // gives null and throws here.
        GetComponent<Animation>()["running"].speed = 1f;
        GetComponent<Animation>()["gk_clear_right_up"].speed = 1f;
        GetComponent<Animation>()["gk_clear_left_up"].speed = 1f;
        GetComponent<Animation>()["gk_clear_right_down"].speed = 1f;
        GetComponent<Animation>()["gk_clear_left_down"].speed = 1f;

        // Each of the four dive clips gets its own event at 0.6 seconds, which calls
        // _eventHitGround on this object to play the landing sound.
        AnimationEvent evt = new AnimationEvent();
        evt.time = 0.6f;
        evt.functionName = "_eventHitGround";
        GetComponent<Animation>()["gk_clear_right_up"].clip.AddEvent(evt);

        evt = new AnimationEvent();
        evt.time = 0.6f;
        evt.functionName = "_eventHitGround";
        GetComponent<Animation>()["gk_clear_right_down"].clip.AddEvent(evt);

        evt = new AnimationEvent();
        evt.time = 0.6f;
        evt.functionName = "_eventHitGround";
        GetComponent<Animation>()["gk_clear_left_up"].clip.AddEvent(evt);

        evt = new AnimationEvent();
        evt.time = 0.6f;
        evt.functionName = "_eventHitGround";
        GetComponent<Animation>()["gk_clear_left_down"].clip.AddEvent(evt);     
                
        initialRotation = transform.rotation * headTransform.rotation;
        
        PlaySpriteAnimatorAnim("anim_idleStand");

        // Both arrays are filled once. Objects tagged later are not seen by SearchPlayerNearBall,
        // EnemyIsInBetween or SetPlayerToPassWithHand.
        players = GameObject.FindGameObjectsWithTag("PlayerTeam1");
        oponents = GameObject.FindGameObjectsWithTag("OponentTeam");
    }

    /// <summary>
    /// Uses the same tag split as BallOwnerIsFromMyTeam: team1 goals count for the "GoalKeeper"
    /// keeper, and team2 goals count for any other.
    /// </summary>
    private bool LastGoalWasScoredByMyTeam {
        get {
            if ( (gameObject.tag == "GoalKeeper" && coreGame.lastGoalWasScoredByTeam == TeamOption.team1) ||
                 (gameObject.tag != "GoalKeeper" && coreGame.lastGoalWasScoredByTeam == TeamOption.team2) ) {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Switches to the red-faced pose only from plain idle, and only for the side that conceded.
    /// </summary>
    public void TriggerAnimRedFaced() {
        if (IsPlayingAnimatorAnim("anim_idleStand") && !LastGoalWasScoredByMyTeam) {
            PlaySpriteAnimatorAnim("anim_idleStandRedFaced");
        }
    }

    /// <summary>
    /// Shows the red-faced idle for 2 seconds after a goal against this keeper's side. For example,
    /// with a goal at 10.0, time 11.5 gives red-faced and time 12.1 gives plain idle.
    /// </summary>
    private void PlayIdleStandOrRedFaced() {
        if (Time.time < coreGame.timeGoalWasTriggeredLast + 2.0f && !LastGoalWasScoredByMyTeam) {
            PlaySpriteAnimatorAnim("anim_idleStandRedFaced");
        }
        else {
            PlaySpriteAnimatorAnim("anim_idleStand");
        }
    }
	
	/// <summary>
	/// Target of the AnimationEvents added in Start. It plays through this object's AudioSource.
	/// </summary>
	private void _eventHitGround(){
		GetComponent<AudioSource>().clip = hitGround;
		GetComponent<AudioSource>().Play();
	}
		
    /// <summary>
    /// The turn step is a quarter of the angle between rotatedTransform.forward and the target
    /// direction, so it is at most 45. Acceleration is scaled by 1 minus step/180. For a target 90
    /// degrees off, the step is 22.5, acceleration 2 drops to 1.75, and the turn rate is 562.5
    /// degrees per second.
    /// </summary>
    private void TurnControlPlayer(Vector3 target) {
        float angle = Vector3.Angle(target - transform.position, rotatedTransform.forward) / 4.0f;
        currentAcceleration *= (1.0f - Mathf.Clamp(angle / 180.0f, 0.0f, 0.5f));

        // The side is chosen in this object's local space, not in rotatedTransform's.
        if (transform.InverseTransformPoint(target).x > 0) {
            rotatedTransform.Rotate(0, angle * Time.deltaTime * 25.0f, 0);
        }
        else {
            rotatedTransform.Rotate(0, -angle * Time.deltaTime * 25.0f, 0);
        }
    }
	
	/// <summary>
	/// Picks the receiver from the keeper's own team: players for the "GoalKeeper" tag, oponents
	/// otherwise. If no one qualifies, it falls back to the first entry, or to players[0] when
	/// oponents is empty. The receiver is set to WAITING_FOR_PASS before being returned, so the
	/// array used must not be empty.
	/// </summary>
	private Player SetPlayerToPassWithHand(){
		Player player = null;
		if(gameObject.tag == "GoalKeeper"){
			GameObject playerClosestToTheBall = SearchPlayerNearBall(players);
			if(playerClosestToTheBall == null){
			    playerClosestToTheBall = this.players[0];			
			}			
			player = playerClosestToTheBall.GetComponent<Player>();
		    player.SetState(Player.Player_State.WAITING_FOR_PASS);
			return player;
			
		}else{

			GameObject playerClosestToTheBall = SearchPlayerNearBall(oponents);
			if(playerClosestToTheBall == null){
				if(oponents != null && oponents.Length > 0){
			    	playerClosestToTheBall = this.oponents[0];
				}else{
					playerClosestToTheBall = this.players[0];
				}
			}
			player = playerClosestToTheBall.GetComponent<Player>();
		    player.SetState(Player.Player_State.WAITING_FOR_PASS);
			return player;
		}
	}

    /// <summary>
    /// Returns the qualifying player nearest the ball, or null. Players marked
    /// temporallyUnselectable or fouled are skipped. A candidate must also be more than 2 units
    /// ahead along the keeper's local z, with no opponent on the line to it.
    /// </summary>
    private GameObject SearchPlayerNearBall(GameObject[] arrayPlayers ){
		GameObject player = null;
		
		// Players 1000 or more units from the ball can never be chosen.
		float distToBall = 1000;
		foreach (GameObject p in arrayPlayers) {
			Player pp = p.GetComponent<Player>();
			if(!pp.temporallyUnselectable && !pp.fouled){
				
				// Measured in the ball's local space, so the ball's transform scale affects the
				// distance.
				Vector3 relativePoint = Ball.transform.InverseTransformPoint(p.transform.position);
				
				float currentDistToBall = relativePoint.magnitude;
				
				if(currentDistToBall < distToBall){
					if(transform.InverseTransformPoint(p.transform.position).z > 2.0f && !EnemyIsInBetween(p)){
						distToBall = currentDistToBall;
						player = p;
					}
				}
			}
			
		}
		
		return player;
	}
	
	/// <summary>
	/// Casts from the keeper toward the teammate, only as far as the teammate, against the "Team2"
	/// layer for the "GoalKeeper" keeper and the "Team1" layer otherwise. It returns true on any
	/// hit. With an empty opposing array no cast is made, and the result is false.
	/// </summary>
	private bool EnemyIsInBetween(GameObject teamPlayerGO){
		bool value = false;
		string oppTeam = string.Empty;
		GameObject[] oppTeamArr = null;
		
		if(gameObject.tag == "GoalKeeper"){
			oppTeamArr = oponents;
			oppTeam = "Team2";
		}else{
			oppTeamArr = players;
			oppTeam = "Team1";
		}
		
		
		
		float distToPlayer = Vector3.Distance(teamPlayerGO.transform.position, transform.position);
		for (int i = 0; i < oppTeamArr.Length; i++) {
			Ray ray = new Ray(transform.position, teamPlayerGO.transform.position - transform.position);
			RaycastHit hitInfo = new RaycastHit();
			if(Physics.Raycast(ray, out hitInfo, distToPlayer, 1 << LayerMask.NameToLayer(oppTeam))){
				value = true; // if there is any member of the opposite team with a close raycast, then THERE ARE ENEMIES IN FRONT OF HIM
				break;
			}
		}
		
		return value;
	}
	
    private bool isRestingForawhile = false;
    /// <summary>
    /// LateUpdate runs after the animation pass, so the head turn, height pin and yaw flattening
    /// here override this frame's clip pose.
    /// </summary>
    private void LateUpdate()
    {
        if (Blackbox.isInuseAsJoypadMode)
            return;

        if (!coreGame.matchIsRunning)
            return;

        if (ball.ballMovedOutOfField)
            return;

        Vector3 relativePoint = transform.InverseTransformPoint(Ball.gameObject.transform.position);
			
		Quaternion quat;
       
            // The head turns only while the ball is in front, that is, at positive local z. It
            // aims 1 unit above the ball, and its z angle is then forced to -90.
            if (relativePoint.z > 0.0)
            {
                quat = Quaternion.LookRotation((Ball.transform.position + new Vector3(0, 1.0f, 0)) - headTransform.position);
                {
                    headTransform.rotation = quat * initialRotation;

                    headTransform.eulerAngles = new Vector3(headTransform.eulerAngles.x, headTransform.eulerAngles.y, -90);
                }


            }
        
        // Undoes any vertical drift by resetting y to the height captured in Start.
        transform.position = new Vector3(transform.position.x, altura, transform.position.z);

		rotatedTransform.rotation = Quaternion.Euler(0, rotatedTransform.rotation.eulerAngles.y,0);

        // The real ball is shown when the dummy is inactive, and hidden (if within 2 units) while
        // it is active.
        SetBallRendererEnabled(!dummyBall.active);
    }
		
		
   
    private float timeToSacar = 1.0f;
	
    /// <summary>
    /// Clamps x and z to the Blackbox field bounds and leaves y alone.
    /// </summary>
    private void EnforceStayInInfield() {
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, Blackbox.fieldBoundsXMin, Blackbox.fieldBoundsXMax), transform.position.y, Mathf.Clamp(transform.position.z, Blackbox.fieldBoundsZMin, Blackbox.fieldBoundsZMax));
    }
		
	/// <summary>
	/// Reads layer 0 only. During a transition, the current state is still the source state.
	/// </summary>
	public bool IsPlayingAnimatorAnim(string animName){
		return spriteAnimator.GetCurrentAnimatorStateInfo(0).IsName(animName);
	}

	/// <summary>
	/// Hiding happens only when the ball is within 2 units, and it records this keeper on the ball.
	/// Showing happens only for the keeper recorded there. For example, if keeper A hides the ball
	/// at 1.5 units, keeper B's show call does nothing. The record is not cleared on show.
	/// </summary>
	private void SetBallRendererEnabled(bool shouldBe){
		if(!shouldBe){
			float ballDistToGoalie = Vector3.Distance(Ball.transform.position, transform.position);
			if(ballDistToGoalie < 2.0f){			
				ball.gameObject.GetComponent<Renderer>().enabled = shouldBe;
				ball.goalieWHoDisabledMyRenderer = this;
			}
		}else{
			if(ball.goalieWHoDisabledMyRenderer == this){
				ball.gameObject.GetComponent<Renderer>().enabled = shouldBe;
			}
		}
	}
	
    private float altura;
    /// <summary>
    /// Sideways speed in units per second during the first 45% of a dive clip.
    /// </summary>
    public float distanceToJump;
	public GameObject[] players, //players = team 1
						 oponents;

	/// <summary>
	/// Makes PASS_HAND start ExecutePassOut only once. ExecuteGoBackAfterPassOut clears it for the
	/// next throw.
	/// </summary>
	private bool alreadyTriggeredExecutePassOut = false;

	/// <summary>
	/// Throw sequence. After the delay, the keeper steps toward the ball with collisions off, then
	/// picks a receiver and hides the dummy. It resets a super ball, makes the ball dynamic and
	/// pushes it toward the receiver. Finally it stops the legacy clips and schedules the return
	/// 0.5 seconds later.
	/// </summary>
	private IEnumerator ExecutePassOut(float delay = 0){
		yield return new WaitForSeconds (delay);
		SetCollisionsWithBallEnabled(false);
        

		float distBall = Vector3.Distance(Ball.transform.position, transform.position);
		// Moves at Lerp factor 3 times deltaTime until the ball is within 0.86 units or 4 or more
		// units away. If the ball starts outside that band, this step is skipped.
		while(distBall > 0.86f && distBall < 4.0f){
			if(distBall > 0.85f && distBall < 4.0f){
				transform.position = Vector3.Lerp(transform.position, new Vector3(ball.transform.position.x, transform.position.y, ball.transform.position.z), 3.0f * Time.deltaTime);
				distBall = Vector3.Distance(Ball.transform.position, transform.position);
				yield return null;
			}
		}
		
		// At most once every 3 seconds, collisions are switched off again and contact with the
		// ball returns 0.55 seconds later.
		if(Time.time > timeAtWhichLastTriggeredReenableCollisions + 3){
			SetCollisionsWithBallEnabled (false);
			StopCoroutine("ReenableCollider");
			StartCoroutine("ReenableCollider", 0.55f);
			timeAtWhichLastTriggeredReenableCollisions = Time.time;
		}
		timeLastPassedBallOut = Time.time;

		Player destPlayer = SetPlayerToPassWithHand();
		Vector3 dest = destPlayer.gameObject.transform.position;
		passingBallOutDir = dest - Ball.transform.position;


			dummyBall.SetActive (false);

		destPlayer.SetCollisionsWithBallEnabled(true);

		if (ballIsGrabbable) {
            ball.SetState(Ball.BallState.normal);
            iTween.Stop(ball.gameObject);
		}
        Ball.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        // A single frame of force in ForceMode.Force, scaled by distance. A receiver 10 units away
        // gets 10 × 500 + 5 = 5005.
        Ball.gameObject.GetComponent<Rigidbody>().AddForce(passingBallOutDir.normalized * (passingBallOutDir.magnitude * 500 + 5));

        GetComponent<Animation>().Stop();
		Invoke("ExecuteGoBackAfterPassOut", 0.5f);
    }

	/// <summary>
	/// Called through Invoke after a throw. playersVisit is indexed with playersLocal's length, so
	/// it must be at least as long. It then frees the ball, sends the keeper back to its origin and
	/// re-arms PASS_HAND.
	/// </summary>
	private void ExecuteGoBackAfterPassOut(){
		ball.executingGetBallBackInField = false;

		for(int i = 0; i < coreGame.playersLocal.Length; ++i){
			coreGame.playersLocal[i].SetCollisionsWithBallEnabled(true);
			coreGame.playersVisit[i].SetCollisionsWithBallEnabled(true);
		}
		ball.owner = null;
		state = GoalKeeper_State.GO_ORIGIN_GOALKEEPER;
		alreadyTriggeredExecutePassOut = false;
		SetBallRendererEnabled(true);
		dummyBall.active = false;
	}

    private void Update()
    {
        if(Blackbox.isInuseAsJoypadMode){return;}
        if(!coreGame.matchIsRunning){return;}

        // After the match ends, pending Invokes and coroutines are cancelled and the component is
        // disabled, so Update stops being called from the next frame.
        if(coreGame._matchHasEnded){
          CancelInvoke();   
          StopAllCoroutines();
          enabled = false;
        }

        if(ball.ballMovedOutOfField){return;}

		// Half a second after someone else takes or frees the ball, the keeper leaves the
		// kick-prep pose.
		if ( !ball.owner || (ball.owner && ball.owner != gameObject) ) {
			if (Time.time > ball.timeOwnerChanged + 0.5f && IsPlayingAnimatorAnim("anim_goalie_prepForKick") && !IsPlayingAnimatorAnim("anim_pass")){
				PlayIdleStandOrRedFaced();
			}
		}
		
		
		// let go of the ball if it has moved too far away from me while I still own it.
		if(ball.owner && ball.owner == gameObject && Vector3.Distance(ball.transform.position, transform.position) > 5.0f){
			ball.owner = null;
		}

		// While the kick-prep sprite plays, the real ball is hidden and the dummy shown, and a
		// super ball is reset to normal. Otherwise the reverse.
		if(IsPlayingAnimatorAnim("anim_goalie_prepForKick") && !IsPlayingAnimatorAnim("anim_pass")){
			SetBallRendererEnabled(false);
			dummyBall.active = true;

			// Using SUPER SHOT ICING , we can still grab the ball.

			if (ballIsGrabbable) {
                ball.SetState(Ball.BallState.normal);
                iTween.Stop(ball.gameObject);
			}
		}else{
            SetBallRendererEnabled(true);
			dummyBall.active = false;
		}

		if(dummyBall.active){
			SetBallRendererEnabled(false);
		}


        float distanceToBall = Vector3.Distance(Ball.transform.position, transform.position);

        // Facing follows the sign of x movement since last frame, and stays the same when x is
        // unchanged.
        if (previousFramePos.x < transform.position.x) {
            currentFacingDirection = FacingDirection.right;
        }
        else if (previousFramePos.x > transform.position.x) {
            currentFacingDirection = FacingDirection.left;
        }

        previousFramePos = transform.position;

        // The running clip speed ranges from 0.7 to 2.7. For example, acceleration 1.2 gives 1.9.
        currentAcceleration -= 1.0f * Time.deltaTime;
        currentAcceleration = Mathf.Clamp (currentAcceleration, 0f,2f);
        GetComponent<Animation>()["running"].speed = 0.7f + currentAcceleration;


        switch (state)
        {
            // The sprite choice is mirrored by tag, so the "GoalKeeper_Opponent" keeper shows the
            // other dive pose.
            case GoalKeeper_State.JUMP_LEFT:
                if(gameObject.tag != "GoalKeeper_Opponent"){
                    PlaySpriteAnimatorAnim("anim_goalie_upwards");
                }else{
                    PlaySpriteAnimatorAnim("anim_goalie_downwards");
                }
                // Direction 0 lays the capsule along X for the dive, and direction 1 stands it
                // upright again when the clip ends.
                capsuleCollider.direction = 0;
                if (GetComponent<Animation>()["gk_clear_left_up"].normalizedTime < 0.45f) {
                    transform.position -= (transform.right * Time.deltaTime * distanceToJump);
                } else {
                }

                // Once the ball has touched the keeper during this dive, it is owned and frozen
                // each frame. Here it is also placed 0.5 units to one side, depending on the tag.
                if (despeje && ballIsGrabbable) {
                    ball.SetState(Ball.BallState.normal);
                    iTween.Stop(ball.gameObject);
                    ball.owner = gameObject;
                    if(gameObject.tag == "GoalKeeper_Opponent"){
                        ball.transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z);
                    }else{
                        ball.transform.position = new Vector3(transform.position.x + 0.5f, transform.position.y, transform.position.z);
                    }
                    Ball.GetComponent<Rigidbody>().isKinematic = true;
                }
                // When the dive clip ends, a dive without contact goes back to chasing, and a dive
                // with contact goes to throwing.
                if (!GetComponent<Animation>().IsPlaying("gk_clear_left_up"))
                {
                    if (despeje == false) {
                        GetComponent<Animation>().Play("rest");
                        PlayIdleStandOrRedFaced();
                        state = GoalKeeper_State.STOLE_BALL;
                    } else {
                        timeToSacar = Random.Range(1.0f, 2.0f);
                        GetComponent<Animation>().Play("gk_throw_up");
                        PlaySpriteAnimatorAnim("anim_pass");
                        dummyBall.active = false;
                        SetBallRendererEnabled(true);
                        state = GoalKeeper_State.PASS_HAND;
                    }
                    capsuleCollider.direction = 1;
                    despeje = false;
                }
                break;
            // Mirror of JUMP_LEFT that moves along +right with gk_clear_right_up. It does not
            // reposition the ball when taking it.
            case GoalKeeper_State.JUMP_RIGHT:
                if(gameObject.tag != "GoalKeeper_Opponent"){
                    PlaySpriteAnimatorAnim("anim_goalie_downwards");
                }else{
                    PlaySpriteAnimatorAnim("anim_goalie_upwards");
                }
                capsuleCollider.direction = 0;
                if (GetComponent<Animation>()["gk_clear_right_up"].normalizedTime < 0.45f) {
                    transform.position += (transform.right * Time.deltaTime * distanceToJump);
                } else {
                }

                if (despeje && ballIsGrabbable) {
                    ball.SetState(Ball.BallState.normal);
                    iTween.Stop(ball.gameObject);
                    ball.owner = gameObject;
                    Ball.GetComponent<Rigidbody>().isKinematic = true;
                }
                if (!GetComponent<Animation>().IsPlaying("gk_clear_right_up"))
                {
                    if (despeje == false) {
                        GetComponent<Animation>().Play("rest");
                        PlayIdleStandOrRedFaced();
                        state = GoalKeeper_State.STOLE_BALL;
                    } else {
                        timeToSacar = Random.Range(1.0f, 2.0f);
                        GetComponent<Animation>().Play("gk_throw_up");
                        PlaySpriteAnimatorAnim("anim_pass");
                        dummyBall.active = false;
                        SetBallRendererEnabled(true);
                        state = GoalKeeper_State.PASS_HAND;
                    }
                    capsuleCollider.direction = 1;
                    despeje = false;
                }

                break;
            // Low dive to the left. It moves the capsule centre to the origin, below the 0.91 used
            // when upright, and is timed by gk_clear_left_down.
            case GoalKeeper_State.JUMP_LEFT_RASO:
                 if(gameObject.tag != "GoalKeeper_Opponent"){
                    PlaySpriteAnimatorAnim("anim_goalie_upwards");
                }else{
                    PlaySpriteAnimatorAnim("anim_goalie_downwards");
                }
                capsuleCollider.direction = 0;
                capsuleCollider.center = new Vector3(0, 0f, 0);
                if (GetComponent<Animation>()["gk_clear_left_down"].normalizedTime < 0.45f) {
                    transform.position -= (transform.right * Time.deltaTime * distanceToJump);
                } else {
                }

                if (despeje && ballIsGrabbable) {
                    ball.SetState(Ball.BallState.normal);
                    iTween.Stop(ball.gameObject);
                    ball.owner = gameObject;
                    Ball.GetComponent<Rigidbody>().isKinematic = true;
                }
                if (!GetComponent<Animation>().IsPlaying("gk_clear_left_down"))
                {
                    if (despeje == false) {
                        GetComponent<Animation>().Play("rest");
                        PlayIdleStandOrRedFaced();
                        state = GoalKeeper_State.STOLE_BALL;
                    } else {
                        timeToSacar = Random.Range(1.0f, 2.0f);
                        GetComponent<Animation>().Play("gk_throw_up");
                        PlaySpriteAnimatorAnim("anim_pass");
                        dummyBall.active = false;
                        SetBallRendererEnabled(true);
                        state = GoalKeeper_State.PASS_HAND;
                    }
                    capsuleCollider.direction = 1;
                    despeje = false;
                }
                break;
            // Low dive to the right, the mirror of JUMP_LEFT_RASO, timed by gk_clear_right_down.
            case GoalKeeper_State.JUMP_RIGHT_RASO:
                if(gameObject.tag != "GoalKeeper_Opponent"){
                    PlaySpriteAnimatorAnim("anim_goalie_downwards");
                }else{
                    PlaySpriteAnimatorAnim("anim_goalie_upwards");
                }
                capsuleCollider.direction = 0;
                capsuleCollider.center = new Vector3(0, 0f, 0);
                if (GetComponent<Animation>()["gk_clear_right_down"].normalizedTime < 0.45f) {
                    transform.position += (transform.right * Time.deltaTime * distanceToJump);
                } else {
                } 
                if (despeje && ballIsGrabbable) {
                    ball.SetState(Ball.BallState.normal);
                    iTween.Stop(ball.gameObject);
                    ball.owner = gameObject;
                    Ball.GetComponent<Rigidbody>().isKinematic = true;
                }
                if (!GetComponent<Animation>().IsPlaying("gk_clear_right_down"))
                {
                    if (despeje == false) {
                        GetComponent<Animation>().Play("rest");
                        PlayIdleStandOrRedFaced();
                        state = GoalKeeper_State.STOLE_BALL;
                    } else {
                        timeToSacar = Random.Range(1.0f, 2.0f);
                        GetComponent<Animation>().Play("gk_throw_up");
                        PlaySpriteAnimatorAnim("anim_pass");
                        dummyBall.active = false;
						SetBallRendererEnabled(true);
                        state = GoalKeeper_State.PASS_HAND;
                    }
                    capsuleCollider.direction = 1;
                    despeje = false;
                }
                break;
            // No per-frame work in this state, so it lasts until something else changes it.
            case GoalKeeper_State.SAQUE_PUERTA:
                break;
            // Runs once per throw. It faces centro_campo and takes ownership, keeps the keeper
            // near the ball, and starts the pass sprite with ball collisions off. It then starts
            // ExecutePassOut after 0.15 seconds.
            case GoalKeeper_State.PASS_HAND:
				if (!alreadyTriggeredExecutePassOut){
						SetBallRendererEnabled(true);
						
						rotatedTransform.LookAt(centro_campo);

                        ball.owner = gameObject;
                        SetSmokeEnabled(false);

						//STOP THE BALL being pushed around. Keep it tracked to the GK at all costs.

						if (distanceToBall > 0.85f && distanceToBall < 4.0f){
							transform.position = Vector3.Lerp(transform.position, new Vector3(ball.transform.position.x, transform.position.y, ball.transform.position.z), 3.0f * Time.deltaTime);
						}

						if (! IsPlayingAnimatorAnim("anim_pass") ) {
							PlaySpriteAnimatorAnim ("anim_pass");
							SetCollisionsWithBallEnabled (false);
						}

						// The offsets are on world y and z, not along the keeper's facing, while
						// the ball's x is kept.
						ball.transform.position = new Vector3(ball.transform.position.x, transform.position.y + 0.5813301f, transform.position.z + 0.2513466f);
						

						alreadyTriggeredExecutePassOut = true;

						StartCoroutine("ExecutePassOut", 0.15f);
				}
                break;
            // While gk_raise_ball plays, the ball is held at hand_bone and the keeper faces the
            // centre. When the ball is owned and within 1.5 units, the kick-prep sprite and dummy
            // replace it. When the clip ends, the throw clip starts and the state moves to
            // PASS_HAND.
            case GoalKeeper_State.UP_WITH_BALL:
                if (Ball.owner == gameObject && distanceToBall < 1.5f) {
                    SetBallRendererEnabled(false);
                    PlaySpriteAnimatorAnim("anim_goalie_prepForKick");
                    ball.ReenableAllPlayerColliders();
                    if (ballIsGrabbable) {
                        ball.SetState(Ball.BallState.normal);
                        iTween.Stop(ball.gameObject);
                    }
                    dummyBall.active = true;
                }
                SetSmokeEnabled(false);
                if (!GetComponent<Animation>().IsPlaying("gk_raise_ball")) {
                    Ball.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                    Ball.gameObject.transform.rotation = hand_bone.rotation;
                    timeToSacar = -1.0f;
                    if (timeToSacar < 0.0f) {
                        timeToSacar = Random.Range(0.5f, 1.0f);

                        GetComponent<Animation>().Play("gk_throw_up");

                        if (!IsPlayingAnimatorAnim("anim_pass")) {
                            PlaySpriteAnimatorAnim("anim_pass");
                        }
                        dummyBall.active = false;
						SetBallRendererEnabled(true);
                        if (ballIsGrabbable) {
                            ball.SetState(Ball.BallState.normal);
                            iTween.Stop(ball.gameObject);
                        }
                        state = GoalKeeper_State.PASS_HAND;
                    }
                }
                else {
                    ball.owner = gameObject;
                    Ball.gameObject.transform.position = hand_bone.position;
                    Ball.gameObject.transform.rotation = hand_bone.rotation;
                    rotatedTransform.LookAt(centro_campo.position);
                }
                break;
            // Keeps ownership until gk_save_down ends, then raises the ball and moves to
            // UP_WITH_BALL.
            case GoalKeeper_State.GET_BALL_DOWN:
                if (Ball.owner == gameObject) {
                    SetBallRendererEnabled(false);
                }
                Ball.gameObject.transform.rotation = hand_bone.rotation;
                ball.owner = gameObject;
                if (!GetComponent<Animation>().IsPlaying("gk_save_down")) {
                    GetComponent<Animation>().Play("gk_raise_ball");
                    PlaySpriteAnimatorAnim("anim_goalieGrab");
                    state = GoalKeeper_State.UP_WITH_BALL;
                }
                break;
            // High catch: the ball is frozen while gk_save_up plays, then the keeper goes straight
            // to throwing.
            case GoalKeeper_State.GET_BALL_UP:
                SetBallRendererEnabled(false);

                if (ballIsGrabbable) {
                    ball.SetState(Ball.BallState.normal);
                    iTween.Stop(ball.gameObject);
                }
                Ball.GetComponent<Rigidbody>().isKinematic = true;
                Ball.gameObject.transform.rotation = hand_bone.rotation;
                if (!GetComponent<Animation>().IsPlaying("gk_save_up"))
                {
                    timeToSacar = Random.Range(1.0f, 2.0f);
                    GetComponent<Animation>().Play("gk_throw_up");
                    if (!IsPlayingAnimatorAnim("anim_pass")) {
                        PlaySpriteAnimatorAnim("anim_pass");
                    }
                    dummyBall.active = false;
					SetBallRendererEnabled(true);
                    state = GoalKeeper_State.PASS_HAND;
                }
                break;
            // Middle catch: the ball stays frozen until gk_save ends, then the keeper moves to
            // PASS_HAND.
            case GoalKeeper_State.GET_BALL:
                if (Ball.owner == gameObject) {
                    SetBallRendererEnabled(false);
                }
                Ball.GetComponent<Rigidbody>().isKinematic = true;
                Ball.gameObject.transform.rotation = hand_bone.rotation;

                if (!GetComponent<Animation>().IsPlaying("gk_save")) {
                    timeToSacar = Random.Range(1.0f, 2.0f);
                    GetComponent<Animation>().Play("gk_throw_up");
                    if (!IsPlayingAnimatorAnim("anim_pass")) {
                        PlaySpriteAnimatorAnim("anim_pass");
                    }
                    dummyBall.active = false;
					SetBallRendererEnabled(true);
                    state = GoalKeeper_State.PASS_HAND;
                }
                break;
            // Stands the capsule upright. Holding the ball, or having a free or opposing-team ball
            // within 10 units, starts a chase. For example, the "GoalKeeper" keeper with an
            // "OponentTeam" owner 8 units away switches to STOLE_BALL, while a "PlayerTeam1" owner
            // leaves it resting.
            case GoalKeeper_State.RESTING:
				SetSmokeEnabled(false);
				
                capsuleCollider.direction = 1;
                capsuleCollider.center = new Vector3(0, 0.91f, 0); 
                if (!GetComponent<Animation>().IsPlaying("gk_guard_rest")) {
                    GetComponent<Animation>().Play("gk_guard_rest");
                    PlayIdleStandOrRedFaced();
                }
				
                if (Ball.owner == gameObject) {
                    state = GoalKeeper_State.STOLE_BALL;
                }
                else 
				{
                    rotatedTransform.LookAt(new Vector3(Ball.gameObject.transform.position.x, transform.position.y, Ball.gameObject.transform.position.z));
                    float currentDistance = (transform.position - Ball.gameObject.transform.position).magnitude;
                    if (currentDistance < 10.0f) {
                        if (Ball.owner && Ball.owner.tag == "OponentTeam"&& gameObject.tag == "GoalKeeper") {
                            GetComponent<Animation>().Play("rest");
                            PlayIdleStandOrRedFaced();
                            state = GoalKeeper_State.STOLE_BALL;
                        }
                        if (Ball.owner && Ball.owner.tag == "PlayerTeam1"&& gameObject.tag == "GoalKeeper_Opponent") {
                            GetComponent<Animation>().Play("rest");
                            PlayIdleStandOrRedFaced();
                            state = GoalKeeper_State.STOLE_BALL;
                        }
                        if (Ball.owner == null) {
                            GetComponent<Animation>().Play("rest");
                            PlayIdleStandOrRedFaced();
                            state = GoalKeeper_State.STOLE_BALL;
                        }
                    }
                }
                break;
            // Chases a point ahead of the ball, led by the owner's facing times the owner's
            // acceleration.
            case GoalKeeper_State.STOLE_BALL:
                capsuleCollider.center = new Vector3(0, 0.91f, 0); 
                SelectWalkOrPlay(currentAcceleration);
                if(Ball.owner && Ball.owner.GetComponent<Player>()){
                    TurnControlPlayer (Ball.gameObject.transform.position + Ball.owner.GetComponent<Player>().rotatedTransform.forward * Ball.owner.GetComponent<Player>().currentAcceleration * 1.0f);
                }else{
                    TurnControlPlayer (Ball.gameObject.transform.position);
                }
				
                // Speed is this modifier times acceleration. For example, HARD at acceleration 1.5
                // moves 6 units per second. Any other difficulty leaves it at 0, so the keeper
                // turns but does not move.
                float specialAccelerationModifierBasedOnDifficulty = 0f;
				
				if(coreGame.difficulty == CoreGame.LevelOfDifficulty.EASY)
				{
					specialAccelerationModifierBasedOnDifficulty = 2.0f;
				}else if(coreGame.difficulty == CoreGame.LevelOfDifficulty.MEDIUM)
				{
					specialAccelerationModifierBasedOnDifficulty = 3.0f;
				}else if(coreGame.difficulty == CoreGame.LevelOfDifficulty.HARD)
				{
					specialAccelerationModifierBasedOnDifficulty = 4.0f;
				}
				
                transform.position += (rotatedTransform.forward * specialAccelerationModifierBasedOnDifficulty * Time.deltaTime * currentAcceleration);

                if (!smoke.isPlaying) {
                    smoke.Play();
                }
                currentAcceleration += accelerationValue * Time.deltaTime;
                break;
            // The return ends all of Update for this frame. Otherwise the ball is made dynamic
            // each frame, and the keeper heads to initial_Position at 5 times acceleration. It
            // switches to RESTING within 0.5 units, measured before this frame's step.
            case GoalKeeper_State.GO_ORIGIN_GOALKEEPER:
				if(Ball.owner == gameObject)
				{
					state = GoalKeeper_State.STOLE_BALL;
					return;
				}
				
				SetBallRendererEnabled(true);
                Ball.GetComponent<Rigidbody>().isKinematic = false;
                capsuleCollider.center = new Vector3(0, 0.91f, 0);
                SelectWalkOrPlay(currentAcceleration);
                Vector3 relativePoint2 = transform.InverseTransformPoint(initial_Position);
                // Turning is skipped while CoreGame reports this keeper as flying.
                if (coreGame.CheckIfGKisFlying(this) == false) {
                    TurnControlPlayer(initial_Position);
                }
                transform.position += (rotatedTransform.forward * 5f * Time.deltaTime * currentAcceleration);
                if (!smoke.isPlaying)
                    smoke.Play();
                currentAcceleration += accelerationValue * Time.deltaTime;
                if (relativePoint2.magnitude < 0.5f) {
                    
                    state = GoalKeeper_State.RESTING;

                }
                if (Ball.owner == gameObject) {
                    state = GoalKeeper_State.GET_BALL_DOWN;
                }
                break;
        }        
    }

    /// <summary>
    /// Above acceleration 0.5 the legacy running clip plays, otherwise walk. The sprite uses
    /// anim_walking either way.
    /// </summary>
    private void SelectWalkOrPlay(float acceleration) {
        if (acceleration > 0.5f) {
            GetComponent<Animation>().Play("running");
            PlaySpriteAnimatorAnim("anim_walking");
        }
        else {
            GetComponent<Animation>().Play("walk");
            PlaySpriteAnimatorAnim("anim_walking");
        }
    }

    /// <summary>
    /// On hitting a field player, a moving keeper is pushed out along the horizontal contact
    /// normal, and acceleration resets to 0. A ball hit faster than 2 plays the kick sound, except
    /// when the ball is kinematic or the keeper is in PASS_HAND, UP_WITH_BALL or STOLE_BALL.
    /// </summary>
    private void OnCollisionEnter(Collision coll)
    {
        if(Blackbox.isInuseAsJoypadMode){return;}
        if (coll.collider.tag == "PlayerTeam1" || coll.collider.tag == "OponentTeam") {
            ContactPoint cp = coll.contacts[0];
            Vector3 normal = new Vector3(cp.normal.x, 0, cp.normal.z);
            // The centre is taken at the contact's height, so distance is horizontal. With radius
            // 0.5 and contact 0.45 from the centre, the push is 0.1.
            Vector3 center = new Vector3(transform.position.x + capsuleCollider.center.x, cp.point.y, transform.position.z + capsuleCollider.center.z);
            float distance = (cp.point - center).magnitude;

            if(currentAcceleration > 0) {
                transform.position += normal * (radiusCapsule - distance + 0.05f);
            }
            currentAcceleration = 0;

        }
        if (coll.collider.transform.gameObject.tag == "Ball" && !Ball.GetComponent<Rigidbody>().isKinematic && state != GoalKeeper_State.PASS_HAND && state != GoalKeeper_State.UP_WITH_BALL && state != GoalKeeper_State.STOLE_BALL) {
            if (coll.relativeVelocity.magnitude > 2) {
                GetComponent<AudioSource>().clip = kick;
                GetComponent<AudioSource>().Play();
            }
        }
    }

    private void OnCollisionExit(Collision coll)
    {
        if(Blackbox.isInuseAsJoypadMode){return;}
    }

    /// <summary>
    /// Acts only while CoreGame is PLAYING. Any ball contact records this keeper as lastTouched.
    /// Grabs start only from RESTING, STOLE_BALL or GO_ORIGIN_GOALKEEPER, the only three states not
    /// excluded below.
    /// </summary>
    private void OnCollisionStay(Collision coll)
    {
        if(Blackbox.isInuseAsJoypadMode){return;}
		
		if(coreGame.GetState() == CoreGame.InGameState.PLAYING)
		{
            if (coll.collider.transform.gameObject.tag == "Ball") {
                coreGame.lastTouched = this.gameObject;
            }
            
            
            if (coll.collider.transform.gameObject.tag == "Ball" && state != GoalKeeper_State.UP_WITH_BALL && state != GoalKeeper_State.PASS_HAND && state != GoalKeeper_State.SAQUE_PUERTA && state != GoalKeeper_State.JUMP_LEFT && state != GoalKeeper_State.JUMP_RIGHT && state != GoalKeeper_State.JUMP_LEFT_RASO && state != GoalKeeper_State.JUMP_RIGHT_RASO && state != GoalKeeper_State.GET_BALL && state != GoalKeeper_State.GET_BALL_DOWN && state != GoalKeeper_State.GET_BALL_UP) {
                GetComponent<AudioSource>().clip = kick;
                GetComponent<AudioSource>().Play();
                Vector3 relativePoint = transform.InverseTransformPoint(Ball.gameObject.transform.position);
                // The ball's local height picks the catch. For example, 0.2 gives a low catch, 0.8
                // a middle one and 1.5 a high one. At 0.345 both of the first two tests pass and
                // the later one sets GET_BALL. At exactly 1.3 none of them matches.
                if (relativePoint.y < 0.35f) {
                    ball.owner = gameObject;
                    GetComponent<Animation>().Play("gk_save_down");
                    PlaySpriteAnimatorAnim("anim_goalieGrab");
                    state = GoalKeeper_State.GET_BALL_DOWN;
                }

                if (relativePoint.y > 0.34f && relativePoint.y < 1.3f) {

                    ball.owner = gameObject;
                    GetComponent<Animation>().Play("gk_save");
                    PlaySpriteAnimatorAnim("anim_goalieGrab");
                    state = GoalKeeper_State.GET_BALL;
                }

                if (relativePoint.y > 1.3f) {

                    ball.owner = gameObject;
                    GetComponent<Animation>().Play("gk_save_up");
                    PlaySpriteAnimatorAnim("anim_goalieGrab");
                    state = GoalKeeper_State.GET_BALL_UP;
                }
            }

            // During any of the four dives, the first ball contact sets despeje, and the dive case
            // then takes the ball.
            if (coll.collider.transform.gameObject.tag == "Ball" && despeje == false) {
                if (state == GoalKeeper_State.JUMP_LEFT || state == GoalKeeper_State.JUMP_RIGHT || state == GoalKeeper_State.JUMP_LEFT_RASO || state == GoalKeeper_State.JUMP_RIGHT_RASO) {
                    despeje = true;
                }
            }
        }
    }
		
}
