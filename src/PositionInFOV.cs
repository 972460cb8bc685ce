/*
 * Places a chosen object in front of a camera, or a camera in front of an object, at a distance
 * where the object's bounding box fills the view, and eases it there frame by frame. The gObject
 * setter measures the object's mesh bounds in its own frame. calculatePosition turns that size and
 * the camera's field of view into a distance, and calculateRotation aims along the line between
 * the two. Position_me runs from Update when the object is the target and from LateUpdate when the
 * camera is, blending toward the goal by damping_ratio and calling a named method once it settles.
 * A PositionInFOV_backup component on the same object holds the starting pose, which setStartState
 * records and Back eases toward again.
 */
using UnityEngine;

[AddComponentMenu("Position/Position in FOV")]
[ExecuteInEditMode]
[System.Serializable]
/// <summary>
/// This script position and rotate any object in front of the camera within its frustum. (In real time if the camera is changing)
/// </summary>
/// 
public class PositionInFOV : MonoBehaviour {

	[SerializeField]
	private GameObject _gObject;

	/// <summary>
	/// Assigning a non-null object measures go_bounds again, unless fixed_bounds is set and the
	/// stored box is non-empty. The start pose is recorded only when a different non-null object
	/// arrives, so assigning the same object again can measure it again but never records the pose.
	/// </summary>
	public GameObject gObject
	{
		get { return _gObject; }
		set{ if (_gObject == value && value == null) return;
			if (value != null) {
				// && binds tighter than ||, so this reads (fixed_bounds && empty box) ||
				// !fixed_bounds.
				if (fixed_bounds && go_bounds.size.magnitude == 0 || !fixed_bounds) {
					MeshFilter[] childrenMFs = value.GetComponentsInChildren<MeshFilter> ();
					// If no MeshFilter holds a mesh, the box keeps zero size, so calculatePosition
					// later yields a distance of zero.
					go_bounds = new Bounds (Vector3.zero, Vector3.zero);

					if (childrenMFs != null) {
						foreach (MeshFilter mf in childrenMFs) {
							Mesh mesh;
							// Application.isEditor is also true in play mode inside the editor;
							// outside it, reading mf.mesh makes Unity give that filter its own
							// mesh instance.
							if (Application.isEditor) {
								 mesh = mf.sharedMesh;
							} else {
								 mesh = mf.mesh;
							}
							if (mesh != null) {
								// All eight of each mesh's local box corners go to world space and
								// then into the target's local space, so go_bounds is measured in
								// the target's frame, before its own scale.
								Vector3 mn = mesh.bounds.min, mx = mesh.bounds.max;
								// Each bit of c picks min or max on one axis: c = 5 (binary 101)
								// gives (max.x, min.y, max.z).
								for (int c = 0; c < 8; c++) {
									go_bounds.Encapsulate (value.transform.InverseTransformPoint (mf.gameObject.transform.TransformPoint (new Vector3 ((c & 1) == 0 ? mn.x : mx.x, (c & 2) == 0 ? mn.y : mx.y, (c & 4) == 0 ? mn.z : mx.z))));
								}
							}
						}
					} else {
						Debug.LogError ("No mesh detected in the positioned GameObject");
					}
				}
			}
			// The start pose is captured from the new object.
			if (_gObject != value && value != null) {
				this._gObject = value;
				setStartState ();
			}
			this._gObject = value;
		}
	}

	[SerializeField]
	private Camera _camera_view;

	public Camera camera_view
	{
		get { return _camera_view; }
		set {  
			// A new non-null camera re-records the start pose, taken from whichever transform
			// target_to_position names.
			if (_camera_view != value && value != null) {
				this._camera_view = value;
				setStartState ();
			}
			this._camera_view = value;
		}
	}
	[SerializeField]
	private bool _positioning = true;


	public bool positioning{
		get{ return this._positioning; }
		set{ 
			// Turning positioning on captures the pose to return to; turning it off records
			// nothing.
			if (this._positioning != value && value == true) {
				setStartState ();
			}
			this._positioning = value;
		}
	}

	[SerializeField]
	private PositionInFOV_backup backup;

	[SerializeField]
	private targets _target_to_position;
	public targets target_to_position{
		get{ return _target_to_position; }
		// Switching between object and camera takes the start pose from the newly chosen
		// transform.
		set{ if (_target_to_position != value) {
				this._target_to_position = value;
				setStartState ();
			}
			this._target_to_position = value; }
	}

	public Vector3 startPosition
	{
		get{ if(this.backup == null){ return Vector3.zero;}
			return backup.position; }
	}

	public Quaternion startRotation
	{
		get{ if(this.backup == null){ return Quaternion.identity;}
			return backup.rotation; }
	}

	public Vector3 startScale
	{
		get{ if(this.backup == null){ return Vector3.zero;}
			return backup.scale; }
	}


	public bool fixed_bounds;
	[SerializeField]
	private Bounds go_bounds;

	public float depth_adjustment = 10f;
	public Vector3 rotation_offset = new Vector3(0, 0, 0);
	public Vector3 position_offset = new Vector3(0, 0, 0);
	/// <summary>
	/// Used only in camera mode, as the blend factor for the camera's up vector: 0 keeps the
	/// object's up, 1 uses world up.
	/// </summary>
	public float camera_lock_tilt_ratio;
	/// <summary>
	/// Fraction of the remaining gap covered each frame: 0 makes Position_me do nothing, and 1
	/// jumps straight to the goal.
	/// </summary>
	public float damping_ratio = 0.08f;
	public bool position_in_editor;

	public float scaleFactor = 1f;
	public enum targets
	{
		gameObject,
		camera
	}

	public static float versionNumber = 1.2f;

	[SerializeField]
	static private float threshold = 0.01f;
	private bool _back = false;

	public bool isGoingBack {
		get {
			return this._back;
		}
	}

	public void GoBackward()
	{
		this._back = true;
	}

	public void GoForward()
	{
		this._back = false;
	}

	public bool override_scale;

	/// <summary>
	/// The pose of the last settled frame, so the end callback fires once per arrival rather than
	/// every frame.
	/// </summary>
	Vector3 lastFramePosition;
	Quaternion lastFrameRotation;
	Vector3 lastFrameScale;
	public MonoBehaviour Event_End_ScriptTarget;
	public string Event_End_MethodName;

	void Start () {	
		// make sure setup is ok, if not then assign the main camera and current gameObject
		checkGO ();
		checkCam ();
		// Reassigning the field runs the setter, so go_bounds is measured even for an object set
		// in the inspector.
		this.gObject = this._gObject;

		backup = this.GetComponent<PositionInFOV_backup> ();

		if (backup == null) {
			backup = this.gameObject.AddComponent<PositionInFOV_backup> ();
		}		

		// store start information

		this.setStartState ();
		backup.scale = gObject.transform.localScale;
	}

	void Update () {

		// In object mode, moves happen in Update; camera mode uses LateUpdate, so the camera
		// follows the object's pose after this frame's updates.
		if (target_to_position != targets.gameObject)
			return;

		if (Application.isPlaying) {
			if (positioning == true) {

				if (_back) {
					Back ();
					return;
				}
				Position_me ();

			}
		} else {

			// In edit mode the goal pose is applied at once, with no easing.
			if (position_in_editor) {
				gObject.transform.position = calculatePosition ();
				gObject.transform.rotation = calculateRotation ();
				if (override_scale) {
					gObject.transform.localScale = new Vector3 (scaleFactor, scaleFactor, scaleFactor);
				}
			}

		}
	}

	void LateUpdate()
	{
		if (target_to_position != targets.camera)
			return;
		
		if (Application.isPlaying) {
			if (positioning == true) {

				if (_back) {
					Back ();
					return;
				}
				Position_me ();

			}
		} else {

			if (position_in_editor) {
				camera_view.transform.position = calculatePosition ();
				camera_view.transform.rotation = calculateRotation ();
				if (override_scale) {
					gObject.transform.localScale = new Vector3 (scaleFactor, scaleFactor, scaleFactor);
				}
			}




		}
	}
	/// <summary>
	/// Written by calculatePosition and read by calculateRotation in camera mode, so the position
	/// must be computed first.
	/// </summary>
	Vector3 cachePosition;

	void Back(){
		
		switch (target_to_position) {
		case targets.camera : 
			
			break;

		case targets.gameObject :
		default :
			checkGO ();
			// These gaps are measured before this frame's step, so arrival below is judged on the
			// previous frame's pose.
			Vector3 dist = (gObject.transform.position - backup.position);
			float angle = Quaternion.Angle (gObject.transform.rotation, backup.rotation);
			Vector3 scale_d = (gObject.transform.localScale - backup.scale);

			if (dist.magnitude < threshold) {
				gObject.transform.position = backup.position;
			} else {
				gObject.transform.position = Vector3.Lerp (gObject.transform.position, backup.position, damping_ratio); 
			}

			if (angle < threshold) {
				gObject.transform.rotation = backup.rotation;
			} else {
				gObject.transform.rotation = Quaternion.Slerp (gObject.transform.rotation, backup.rotation, damping_ratio); 
			}

			if (scale_d.magnitude < threshold) {
				gObject.transform.localScale = backup.scale;
			} else {
				gObject.transform.localScale = Vector3.Lerp (gObject.transform.localScale, backup.scale, damping_ratio); 
			}

			if (dist.magnitude < threshold && angle < threshold && scale_d.magnitude < threshold) {
	



				if (Event_End_ScriptTarget != null && Event_End_MethodName.Length > 0) {
					// MonoBehaviour.Invoke calls the method by name on the target after a
					// zero-second delay.
					Event_End_ScriptTarget.Invoke (Event_End_MethodName, 0);
				}

				// Goes through the setter; because the value is false, no new start pose is
				// recorded.
				positioning = false;
				_back = false;
			}

			break;

		}
	}

	
	/// <summary>
	///  Do what it needed to be done
	/// </summary>
	 void Position_me(){

		checkGO ();
		checkCam();

		if (damping_ratio == 0) {
			//we shouldn't be here then
			return;
		}

		switch (this.target_to_position) {
		case targets.camera : 
			// Unity's == on Vector3 and Quaternion compares approximately. Because &&
			// short-circuits, calculatePosition always runs before calculateRotation, which
			// refreshes cachePosition first.
			if (camera_view.transform.position == calculatePosition () &&
				camera_view.transform.rotation == calculateRotation () &&
				(!override_scale || override_scale && gObject.transform.localScale == new Vector3 (scaleFactor * backup.scale.x, scaleFactor * backup.scale.y, scaleFactor * backup.scale.z))) {

				// The callback fires only on the first settled frame whose pose differs from the
				// last settled one.
				if (lastFramePosition != camera_view.transform.position || lastFrameRotation != camera_view.transform.rotation || lastFrameScale != gObject.transform.localScale) {


					if (Event_End_ScriptTarget != null && Event_End_MethodName.Length > 0) {
						Event_End_ScriptTarget.Invoke (Event_End_MethodName, 0);
					}
				}
				lastFramePosition = camera_view.transform.position;
				lastFrameRotation = camera_view.transform.rotation;
				lastFrameScale = gObject.transform.localScale;

				return;
			} else {

				// Easing process

				camera_view.transform.position = calculateTweenPosition ();
		
				camera_view.transform.rotation = calculateTweenRotation ();

				gObject.transform.localScale = calculateTweenScale ();

			}
			break;

		case targets.gameObject :
		default:
			
			if (gObject.transform.position == calculatePosition () &&
				gObject.transform.rotation == calculateRotation () &&
				(!override_scale || override_scale && gObject.transform.localScale == new Vector3 (scaleFactor * backup.scale.x, scaleFactor * backup.scale.y, scaleFactor * backup.scale.z))) {

				if (lastFramePosition != gObject.transform.position || lastFrameRotation != gObject.transform.rotation || lastFrameScale != gObject.transform.localScale) {
					if (Event_End_ScriptTarget != null && Event_End_MethodName.Length > 0) {
						Event_End_ScriptTarget.Invoke (Event_End_MethodName, 0);
					}
				}

				lastFramePosition = gObject.transform.position;
				lastFrameRotation = gObject.transform.rotation;
				lastFrameScale = gObject.transform.localScale;
				return;
			} else {

				// Easing process

				gObject.transform.position = calculateTweenPosition ();
				gObject.transform.rotation = calculateTweenRotation ();
				gObject.transform.localScale = calculateTweenScale ();
			}
			break;
		}


	}

	public Vector3 calculatePosition(){



		// _camera_view fieldOfView is actually vertical fieldOfView we have to calculate the horizontal one in order to get the distance regarding x,y view size

		Vector2 screen = GetMainGameViewSize();

		// With fieldOfView 60 on 1920x1080, the second value is about 106.7, so 60 is used; on
		// 1080x1920 it is 33.75.
		float fieldOfViewHorizontal = Mathf.Min(this.camera_view.fieldOfView, this.camera_view.fieldOfView * screen.x / screen.y);


		// given the FOV and the aspect ratio
		// find the tangent of the half of that angle
		// (when calculating the camera, we find the half image of plane to show (so we take the half angle of it to calculate it then)
		float tangent = Mathf.Tan(Mathf.Deg2Rad * (fieldOfViewHorizontal * 0.5f) );

		// A box whose largest side is 2 at scale 1 gives 1.04; depth_adjustment 10 then adds 10%,
		// giving 1.144.
		float objectSize = Mathf.Max (go_bounds.size.x * gObject.transform.localScale.x, go_bounds.size.y * gObject.transform.localScale.y,go_bounds.size.z * gObject.transform.localScale.z) * 0.52f; // target_to_position.go.transform.localScale.x is just multiplying the size according to the transform,
		objectSize += (objectSize * depth_adjustment * 0.01f);

		// Continuing the example with a 60° angle, tan(30°) ≈ 0.577, so the distance is about
		// 1.98.
		float distance = objectSize / tangent;


		Vector3 position;

		if (this.target_to_position == targets.gameObject) {
			// position_offset is given in the camera's local axes, so it turns with the camera.
			position = this.camera_view.transform.position + (this.camera_view.transform.forward * distance) + (this.camera_view.transform.rotation * position_offset);

		} else {
			position = gObject.transform.position + (gObject.transform.forward * distance) + (gObject.transform.rotation * position_offset);

		}
		cachePosition = position;
		return position;
	}

	Vector3 calculateTweenPosition(){
		Vector3 position = calculatePosition ();

		// A damping_ratio of exactly 1 skips easing.
		if (damping_ratio == 1)
			return position;
		
		if (target_to_position == targets.gameObject) {
			if ((gObject.transform.position - position).magnitude < threshold) {
				return position;
			} else {
				// Each frame covers damping_ratio of what remains: at 0.08, a gap of 1 shrinks to
				// 0.92, then 0.846, and so on. It falls under the 0.01 snap after about 56 frames.
				return Vector3.Lerp (gObject.transform.position, position, damping_ratio); 
			}
		} else {
			if ((camera_view.transform.position - position).magnitude < threshold) {
				return position;
			} else {
				return Vector3.Lerp (camera_view.transform.position, position, damping_ratio); 
			}


		}
	}

	/// <summary>
	///  This function calculates the rotation between the camera and the object.
	///  http://answers.unity3d.com/questions/240654/position-an-object-in-front-of-camera.html
	///  I have made few modification on it
	/// </summary>
	public Quaternion calculateRotation(){

		float narrowing = Mathf.Max(go_bounds.size.x * gObject.transform.localScale.x, go_bounds.size.y * gObject.transform.localScale.y,go_bounds.size.z * gObject.transform.localScale.z) * 0.54f ; // maximum lenght the target can take. taking the biggest dimension .x,.y,.z of their bounding box
		narrowing += (narrowing * depth_adjustment * 0.01f);


	

		Quaternion rotation;

		if (target_to_position == targets.gameObject) {
			Vector3 dist = gObject.transform.position - camera_view.transform.position;
			
			// LookRotation needs a non-zero direction, so identity is used when both points
			// coincide.
			if (Mathf.Abs(dist.magnitude) < float.Epsilon) {
				rotation = Quaternion.identity;
			} else {
				rotation = Quaternion.LookRotation (gObject.transform.position - camera_view.transform.position, camera_view.transform.up) * Quaternion.Euler (rotation_offset);
			}
		} else {
			if (Mathf.Abs((gObject.transform.position - cachePosition).magnitude) < float.Epsilon) {
				rotation = Quaternion.identity;
			} else {
				// The camera looks from its computed position toward the object, with an up vector
				// blended between the object's up and world up by camera_lock_tilt_ratio.
				rotation = Quaternion.LookRotation (gObject.transform.position - cachePosition, Vector3.Lerp(gObject.transform.up, Vector3.up, camera_lock_tilt_ratio)) * Quaternion.Euler (rotation_offset);
			}
		}

		return rotation;
	}

	Quaternion calculateTweenRotation(){

		Quaternion rotation = calculateRotation ();
		if (damping_ratio == 1)
			return rotation;
		
		if (target_to_position == targets.gameObject) {
			if (Quaternion.Angle (gObject.transform.rotation, rotation) < threshold) {
				return rotation;
			} else {
				return Quaternion.Slerp (gObject.transform.rotation, rotation, damping_ratio); 
			}
		} else {
			if (Quaternion.Angle (camera_view.transform.rotation, rotation) < threshold) {
				return rotation;
			} else {
				return Quaternion.Slerp (camera_view.transform.rotation, rotation, damping_ratio); 
			}
		}
	}

	Vector3 calculateTweenScale(){
		if (!override_scale)
			return gObject.transform.localScale;
		if (damping_ratio == 1f)
			return new Vector3(scaleFactor * backup.scale.x, scaleFactor * backup.scale.y, scaleFactor * backup.scale.z);

		// x = x - (x - y * r) * r
		Vector3 diff_scale = gObject.transform.localScale - new Vector3(scaleFactor * backup.scale.x, scaleFactor * backup.scale.y, scaleFactor * backup.scale.z);

		// Moves damping_ratio of the way toward scaleFactor times the stored scale: a scale of 2,
		// a goal of 1 and a ratio of 0.5 give 1.5.
		Vector3 calculateScale = new Vector3(gObject.transform.localScale.x - (diff_scale.x * damping_ratio), gObject.transform.localScale.y - (diff_scale.y * damping_ratio), gObject.transform.localScale.z - (diff_scale.z * damping_ratio));

		if (calculateScale.magnitude < threshold) {
			return new Vector3(scaleFactor * backup.scale.x, scaleFactor * backup.scale.y, scaleFactor * backup.scale.z);
		} else {
			return calculateScale;
		}
	}

	void setStartState(){

		// Setters may run before Start has created backup; nothing is recorded until all three
		// exist.
		if (_camera_view == null || gObject == null || backup == null)
			return;

	    switch (target_to_position) {
	    case targets.camera:
			backup.position = this.camera_view.transform.position;
			backup.rotation = this.camera_view.transform.rotation;
	            break;
	    case targets.gameObject:
	    default:
			backup.position = gObject.transform.position;
			backup.rotation = gObject.transform.rotation;
	            break;

	    }
	}

	public void BackToPosition(){

		checkCam ();
		checkGO ();

		if (_camera_view == null || gObject == null)
			return;


		// Restores the pose only in edit mode; positioning and position_in_editor are switched off
		// first so Update does not place the object again.
		if (Application.isPlaying)
			return;
		
		positioning= false;
		position_in_editor = false;
		switch (target_to_position) {
		case targets.camera : 
			camera_view.transform.position = backup.position;
			camera_view.transform.rotation = backup.rotation;
			break;

		case targets.gameObject :
		default :
			gObject.transform.position = backup.position;
			gObject.transform.rotation = backup.rotation;
			break;

		}
	}

	/// <summary>
	/// Edit-mode only; unlike setStartState, it also stores the object's current scale, which the
	/// override_scale goal is based on.
	/// </summary>
	public void SetOriginalPositionRotationScale(){
		if (Application.isPlaying)
			return;

		switch (target_to_position) {
			case targets.camera : 
				backup.position = camera_view.transform.position;
				backup.rotation = camera_view.transform.rotation;
				backup.scale = gObject.transform.localScale;
				break;

			case targets.gameObject :
			default :
				backup.position = gObject.transform.position;
				backup.rotation = gObject.transform.rotation;
				backup.scale = gObject.transform.localScale;
				break;

			}
	}

	 void checkCam(){
		if (camera_view == null) {
			// A Camera on this object is preferred; after that, the camera tagged as main.
			if (this.GetComponent<Camera>() != null) {
				this.camera_view = this.GetComponent<Camera>();
			} else if (Camera.main) {
				this.camera_view = Camera.main;
			} else {		
				Debug.Log ("Error no camera in Position in FOV");
			}
	    }

	}

	 void checkGO(){
		if (gObject == null) {
			// Defaults to this component's own object, going through the setter so its bounds are
			// measured.
			this.gObject = this.gameObject;
		}
	}

	static Vector2 GetMainGameViewSize()
	{
		// Screen.width and Screen.height, whose ratio feeds the field-of-view step in
		// calculatePosition.
		return new Vector2(Screen.width, Screen.height);
	}
}

[ExecuteInEditMode]
public class PositionInFOV_backup : MonoBehaviour{

	public Vector3 position;
	public Quaternion rotation;
	public Vector3 scale;


	void Start(){
		// Hidden from the inspector, as it is managed by PositionInFOV.
		this.hideFlags = HideFlags.HideInInspector;
	}

	void Update(){
		if (Application.isEditor && !Application.isPlaying) {
			PositionInFOV pFov = this.GetComponent<PositionInFOV> ();
			if (pFov == null) {
				// In edit mode, the component removes itself as soon as no PositionInFOV remains
				// on the same object.
				DestroyImmediate (this);
			}
		}

	}
}
