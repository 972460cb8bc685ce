/*
 * Leaves alternating right and left footprints behind a moving player, with a random footstep
 * sound each. FixedUpdate checks speed; FootPrints spaces, turns and later destroys each print.
 */
using UnityEngine;
using System;

public class SnowFootPrintsWorldyCup : MonoBehaviour {
	public GameObject footprintR;
	public GameObject footprintL;

	public bool footPrintsEnabled  =  true;

	float footDelay = 0.125f;
	int  decayRate = 3;
	float minSpeed = 0.2f;
	float groundDistance;

	bool rightLeft = true;

	Vector3 offset;

	public AudioClip[] footSounds;

	static Rigidbody playerRigidbody;
	static float playerVelocity;
	float lastPrint = 0;
	Transform mytransform;


	void Awake () {
		mytransform = transform;
	}

	GameObject feet;

	Quaternion reflected;
	float ry;
	static float acum = 0;
	Vector3  lastPrintPosition = new Vector3();

	private Player player;

	void Start()
	{
		player = GetComponent<Player>();
	}

	void FixedUpdate () {
		playerRigidbody = GetComponent<Rigidbody>();

		playerVelocity = playerRigidbody.velocity.magnitude;

		// The speed test uses the player's currentAcceleration, which replaces the rigidbody speed
		// read just before.
		playerVelocity = player.currentAcceleration;

		acum = 1;

		// acum was just set to 1, so only minSpeed (0.2) and footPrintsEnabled decide.
		if (playerVelocity > minSpeed && acum > 0.45 && footPrintsEnabled)
		{
			FootPrints();
		}
	}

	void FootPrints(){
		//create the footprint at the character position, rotated like the character, alternating right and left, and play a random footstep sound
		AudioClip footSound = footSounds[UnityEngine.Random.Range(0, footSounds.Length)];

        // At most one print per 0.125 s, and none while the player stays where the last print was
        // made.
        if(Time.time > lastPrint + footDelay && transform.position != lastPrintPosition){
			lastPrintPosition = transform.position;

			reflected = Quaternion.identity;

			ry = player.rotatedTransform.eulerAngles.y;

			if (rightLeft) {
				feet = Instantiate(footprintR, transform.position + offset, reflected) as GameObject;
				// The print turns about its own y axis to the player's heading.
				feet.transform.Rotate(0, ry, 0,Space.Self);

				rightLeft = false;

				GetComponent<AudioSource>().clip = footSound;
				GetComponent<AudioSource>().Play();			
			} else {
				feet = Instantiate(footprintL, transform.position + offset, reflected) as GameObject;
				feet.transform.Rotate(0, ry, 0,Space.Self);

				rightLeft = true;

				GetComponent<AudioSource>().clip = footSound;
				GetComponent<AudioSource>().Play();	
			}

			lastPrint = Time.time;

			// Each print is removed 3 seconds after it is placed.
			Destroy(feet, decayRate);
		}
	}
}
