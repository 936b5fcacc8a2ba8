/*
 * Holds a mask's settings, such as its id, state, starting level and moc, and adds a few
 * behaviours. It can fall as a physics body, animate its scale with the inherited moveTime, and
 * report collisions to the Environment given to init.
 */
using UnityEngine;

public class Mask : SpawnedObject {

	protected Environment environment;

	public int maskId;
	public string maskName;
	public MaskState maskType;
	public Transform referencePoint;

	protected bool hiding;

	protected Vector3 startScale;
	protected Vector3 destScale;

	public int startingLevelIndex;

	public int moc = 1;
	public int mocMax = 9;

	public int requiredVal = 100;

	public int toConnect = 3;

	public float removePeopleFactor = 0.4f;

	public int maxSteps = 3;

	/// <summary>
	/// Only unlocking changes the state. Passing true leaves it as it is.
	/// </summary>
	public void setLocked(bool l){
		if (!l){
			maskType = MaskState.UNLOCKED;
		}
	}

	/// <summary>
	/// Reparents the mask and adds a Rigidbody if it has none. It flattens the child box collider
	/// to 0.1 depth and makes it a trigger when no spin is added. A negative destroyTime keeps the
	/// object.
	/// </summary>
	public void fallDown(Transform newParent, bool addRotation = true, float destroyTime = -1){
		Transform tr = transform;
		tr.parent = newParent;
		
		Rigidbody rb = tr.gameObject.GetComponent<Rigidbody>();
		if (rb == null){
			rb = tr.gameObject.AddComponent<Rigidbody>();
		}

		BoxCollider bc = tr.GetComponentInChildren<BoxCollider>();

		if (!addRotation){
			bc.isTrigger  = true;


		}


		bc.size = new Vector3(bc.size.x, bc.size.y, 0.1f);
	
		if (addRotation){
			rb.AddTorque(100 + 100 * Random.value, 0, 10*Random.value - 5);
		}
		rb.useGravity = true;
		rb.isKinematic = false;
		rb.angularDrag = 0f;
		rb.ResetCenterOfMass();

		if (destroyTime >= 0){
			Destroy (gameObject, destroyTime);
		}
	}

	public Vector3 getRefDelta(){
		return referencePoint.localPosition;
	}

	public void setSelected(bool flag){
		if (flag){
			maskType = MaskState.SELECTED;

		}
		else{
			maskType = MaskState.UNLOCKED;

		}
	}

	public void setId(int id){
		maskId = id;
	}

	public void init(Environment env){
		environment = env;
	}

	void Update(){
		// The scale animation lasts a third of a second. Outside it, the inherited movement runs.
		if (hiding && moveTime < 1f){
			moveTime += Time.deltaTime * 3f;

			transform.localScale = Vector3.Lerp (startScale, destScale, moveTime);

			if (moveTime >= 1f){
				hiding = false;
			}
		}
		else{
			handleMoving();
		}
	}

	public void hide(){
		hiding = true;
		moveTime = 0f;

		destScale = Vector3.zero;
		startScale = transform.localScale;
	}

	/// <summary>
	/// Shares the hiding flag with hide, so any scale change uses the same animation.
	/// </summary>
	public void scaleUp(float scale){
		hiding = true;
		moveTime = 0f;
		
		destScale = transform.localScale * scale;
		startScale = transform.localScale;
	}

	void OnCollisionEnter(Collision collis){
		if (environment != null){
			environment.handleMaskDropped();
		}
	}
}
