using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A field player: its state, looks, fouls and the values the ball and the triggers read
/// </summary>
public class Player : MonoBehaviour {
	public enum Player_State {
		IDLE,
		CONTROLLING,
		PASSING,
		SHOOTING,
		SUPERSHOOTING,
		PICK_BALL,
		CHANGE_DIRECTION,
		TACKLE,
		WAITING_FOR_PASS,
		THROW_IN,
		CORNER_KICK,
		FOULED
	}

	public Player_State state;
	public Ball Ball;
	public bool isPlayerControlled;
	public bool temporallyUnselectable;
	public bool fouled;
	public bool reachedThrowInPosition;
	public bool reachedCornerKickPosition;
	public bool isThrowInPass;
	public float currentAcceleration;

	public Transform rotatedTransform;
	public Transform flippedSpriteTransform;

	public Animator spriteAnimator;
	public SpriteRenderer spriteRenderer,
	                      headSpriteRenderer;
	public List<Sprite> headSprites;
	[HideInInspector]
	public int headId;
	public GameObject voxelPlayerContainer;
	public Spriteskinner spriteSkinner;
	public GameObject sweatGO;
	public GameObject bubbleShieldGO;
	public TeamCommandsUIController teamCommandsUIController;

	/// <summary>
	/// Seconds a foul keeps the player down
	/// </summary>
	public float fouledDuration = 2f;

	// Read and written by the rock and meteor triggers
	[HideInInspector] public float timeAtWhichIGotFouledByRockLast = -100f;
	[HideInInspector] public GameObject lastRockIGotFouledBy;
	[HideInInspector] public Vector3 positionAtWhichIGotFouledByRockLast;

	[HideInInspector]
	public float originalCapsuleHeight;
	private CapsuleCollider capsuleCollider;

	void Awake () {
		capsuleCollider = GetComponent<CapsuleCollider>();
		originalCapsuleHeight = capsuleCollider.height;
	}

	void Start () {
		if (Ball == null)
			Ball = FindObjectOfType<Ball>();
	}

	void FixedUpdate () {
		//The ball halves the carrier's capsule; it gets its height back once the ball is gone
		if (Ball && Ball.owner != gameObject)
			capsuleCollider.height = originalCapsuleHeight;
	}

	public Player_State GetState () {
		return state;
	}

	public void SetState (Player_State _state) {
		state = _state;
	}

	/// <summary>
	/// targetId must be a valid index into headSprites.
	/// </summary>
	public void SetHead (int targetId) {
		headId = targetId;

		if (headSpriteRenderer) {
			headSpriteRenderer.sprite = headSprites[headId];
		}
	}

	/// <summary>
	/// Lets the ball pass through the player (false) or bounce off him (true)
	/// </summary>
	public void SetCollisionsWithBallEnabled (bool shouldBe) {
		if (!capsuleCollider.enabled) {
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
	/// Knocks the player down with the clip of the foul type; he gets up after fouledDuration
	/// </summary>
	public void TriggerFouled (FouledType fouledType, bool byBall) {
		fouled = true;
		currentAcceleration = 0;
		SetState(Player_State.FOULED);

		string animName = "anim_fouled";
		if (fouledType == FouledType.Burned) animName = "anim_burning";
		if (fouledType == FouledType.Electrified) animName = "anim_electrified";
		if (fouledType == FouledType.Iced) animName = "anim_iced";
		spriteAnimator.Play(animName);

		CancelInvoke("RecoverFromFoul");
		Invoke("RecoverFromFoul", fouledDuration);
	}

	void RecoverFromFoul () {
		fouled = false;
		SetState(Player_State.IDLE);
		spriteAnimator.Play("anim_idleStand");
	}

	/// <summary>
	/// Drops whatever the player was doing (a fouled player stays fouled)
	/// </summary>
	public void CancelAll () {
		currentAcceleration = 0;
		isThrowInPass = false;
		if (!fouled)
			SetState(Player_State.IDLE);
	}

	/// <summary>
	/// Switches the bubble shield off, blinking it first when asked
	/// </summary>
	public void DepleteBubbleShield (bool blink) {
		StopCoroutine("BlinkBubbleShield");
		if (blink)
			StartCoroutine("BlinkBubbleShield");
		else
			bubbleShieldGO.SetActive(false);
	}

	IEnumerator BlinkBubbleShield () {
		for (int i = 0; i < 6; i++) {
			bubbleShieldGO.SetActive(!bubbleShieldGO.activeSelf);
			yield return new WaitForSeconds(0.1f);
		}
		bubbleShieldGO.SetActive(false);
	}

	public void SetPowerupContainerToEmpty () {
		if (teamCommandsUIController)
			teamCommandsUIController.SetPowerupContainerToEmpty();
	}

	/// <summary>
	/// True when any player of my team is controlled by a human
	/// </summary>
	public bool IsAHumanPlayerInMyTeam {
		get {
			Player[] myTeam = gameObject.tag == "PlayerTeam1" ? CoreGame.instance.playersLocal : CoreGame.instance.playersVisit;
			for (int i = 0; i < myTeam.Length; i++) {
				if (myTeam[i].isPlayerControlled)
					return true;
			}
			return false;
		}
	}
}
