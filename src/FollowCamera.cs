/*
 * Moves the camera: it eases its x toward a followed transform, slides back along z by a number of
 * people, and rotates to upside down or a random tilt. It also shakes an inner transform around
 * random points. Update runs the position animation, then the shake, then the rotation.
 * rotateUpside and rotateRandomBend start their turn half a second later through a coroutine. init
 * must have set gameEngine before a position animation ends.
 */
using UnityEngine;
using System.Collections;

public class FollowCamera : MonoBehaviour {
	protected float startSize = 5f;
	protected float destSize;
	protected float startVal;


	public Camera cam;
	protected Vector3 startP;
	protected Vector3 destP;
	/// <summary>
	/// Each person counted by updateToNumber moves the camera this far back in z.
	/// </summary>
	protected float onePersonStep = 1.5f;
	protected float animTime = 1f;
	protected float animSpeed = 1f;
	protected float followSpeed = 5f;

	protected Transform followedTransform;

	protected Vector3 initialP = Vector3.zero;
	protected bool upside = false;

	protected Quaternion upsideRot = Quaternion.Euler (0f, 0f, 180f);
	protected Quaternion startRot;
	protected Quaternion destRot;
	protected float rotTime = 1f;
	protected float rotSpeed = 2f;


	protected float bendValue; 
	protected GameEngine gameEngine;
	protected int prevNum;

	protected bool needRotate;

	protected bool bended;

	public float normalY = 5f;
	public float upsideY = 0.35f;

	protected float maxBend = 35f;
	protected float minBend = 15f;

	public Transform innerTransform;

	protected Vector3[] shakingPoints;
	protected int currentShakingIndex;
	protected float shakeDelta = 0.5f;
	protected float shakeSpeed = 10f;
	protected float shakeRadius = 2f;
	protected bool shaking;

	// Use this for initialization
	void Awake () {
		setStartCameraAspect();
	}

	/// <summary>
	/// The first call records the start position. Later calls put the camera back there, along with
	/// the rotation and flags.
	/// </summary>
	public void init(Transform tr, GameEngine gameE){
		followedTransform = tr;

		gameEngine = gameE;


		if (initialP == Vector3.zero){
			initialP = transform.position;
		}
		else{
			transform.position = initialP;
			animTime = 1f;
		}
		transform.rotation = Quaternion.identity;
		rotTime = 1f;
		destRot = Quaternion.identity;

		upside = false;
		bended = false;
		needRotate = false;
	}

	public void startShaking(){
		shakingPoints = getShakingPoints(20);
		currentShakingIndex = 0;

		shaking = true;
	}

	/// <summary>
	/// Points lie in the XY plane within shakeRadius, with z 0.
	/// </summary>
	protected Vector3[] getShakingPoints(int num){
		Vector3[] ret = new Vector3[num];

		for (int i=0;i<num;i++){
			ret[i] = Random.insideUnitCircle * shakeRadius;
		}

		return ret;
	}

	/// <summary>
	/// Eases toward the current point and moves to the next one within shakeDelta, wrapping to the
	/// first. When not shaking it eases back to the origin.
	/// </summary>
	protected void handleShaking(){
		if (shaking){
			if (Vector3.Distance (innerTransform.localPosition, shakingPoints[currentShakingIndex]) < shakeDelta){
				if (currentShakingIndex < shakingPoints.Length-1){
					currentShakingIndex++;
				}
				else{
					currentShakingIndex = 0;
				}
			}

			innerTransform.localPosition = Vector3.Lerp (innerTransform.localPosition, shakingPoints[currentShakingIndex], Time.deltaTime * shakeSpeed);
		}
		else{

			innerTransform.localPosition = Vector3.Lerp (innerTransform.localPosition, Vector3.zero, Time.deltaTime * shakeSpeed);
		}
	}

	public bool isBended(){
		return transform.rotation.eulerAngles.z != 0f || needRotate;
	}

	/// <summary>
	/// Turning upside down waits 0.5 s. Turning back starts at once. Both re-aim through
	/// updateToNumber so getCurrentDelta's offset is applied or removed.
	/// </summary>
	public void rotateUpside(bool flag){
		upside = flag;

		startRot = transform.rotation; 

		if (flag){
			
			destRot = upsideRot;
			needRotate = true;
			StartCoroutine(scheduledSetRot (.5f));
		}
		else{
			needRotate = false;
			destRot = Quaternion.identity;
			rotTime = 0f;
			updateToNumber(prevNum); 
		}

	}

	public void rotateRandomBend(){
		float angle = Random.value * (maxBend - minBend) + minBend;

		if (Random.value < 0.5f){
			angle = -angle;
		}

		bendValue = angle;

		startRot = transform.rotation;

		destRot = Quaternion.Euler (0f, 0f, angle);
		needRotate = true;
		bended = true;

		StartCoroutine(scheduledSetRot (.5f));
	}

	

	public float getBendAngle(){
		if (bended){
			// eulerAngles gives 0 to 360, so 340 becomes -20. Random bends stay within 35 degrees
			// either way.
			if (transform.rotation.eulerAngles.z > 300f){
				return transform.rotation.eulerAngles.z - 360f;
			}

			return transform.rotation.eulerAngles.z;
		}

		return 0f;
	}

	protected IEnumerator scheduledSetRot(float time){
		yield return new WaitForSeconds(time);

		// Checked after the wait so an upright call in the meantime cancels the turn.
		if (needRotate){
			rotTime = 0f;

			updateToNumber(prevNum);
		}


	}

	public bool isShaking(){
		return shaking;
	}

	public void setShaking(bool flag){
		shaking = flag;
	}

	public bool isUpside(){
		return upside;
	}

	protected void handleRot(){
		if (rotTime < 1f){
			rotTime += Time.deltaTime * rotSpeed;
			transform.rotation = Quaternion.Slerp(startRot, destRot, rotTime);

			if (rotTime >= 1f){
				// bended is cleared only when a return to identity finishes.
				if (destRot == Quaternion.identity){
					bended = false;
				}
			}
		}
	}

	protected Vector3 getCurrentDelta(){
		if (!upside){
			return Vector3.zero;
		}
		return new Vector3(0, -4.65f, 0);
	}

	protected void setStartCameraAspect(){
		float myAspect = (float) Screen.width / Screen.height;

		// 16:9 gets 60 degrees. 4:3 gets 60 / 1.333 × 1.778, about 80.
		cam.fieldOfView = 60f / myAspect * (16f/9f);
	}

	/// <summary>
	/// Example: num 4 moves the camera 6 units back in z from its start. It needs followedTransform
	/// to be set, since x is taken from it.
	/// </summary>
	public void updateToNumber(int num){
		prevNum = num;
		destP = initialP - new Vector3(0f, 0f, 1f) * num * onePersonStep + getCurrentDelta();
		destP = new Vector3(followedTransform.position.x, destP.y, destP.z);
		animTime = 0f;
		startP = transform.position;
	}

	void Start () {
		initialP = transform.position;
	}

	public void resetCamera(){
		transform.position = initialP;
		followedTransform = null;
	}

	// Update is called once per frame
	void Update () {
		if (followedTransform != null){
			transform.position = Vector3.Lerp (transform.position, new Vector3 (followedTransform.position.x, transform.position.y, transform.position.z), Time.deltaTime * followSpeed);
		}

		if (animTime < 1f){
			animTime += Time.deltaTime * animSpeed;
			transform.position = Vector3.Lerp (startP, destP, animTime);

			// animTime starts at 1, so this fires only after an updateToNumber.
			if (animTime >= 1f){
				gameEngine.handleCamMoveEnd();
			}
		}

		handleShaking();

		handleRot();

	}
}
