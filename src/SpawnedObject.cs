/*
 * Moves an object along a straight line from startPoint to destPoint as moveTime grows by
 * deltaTime each frame, and may destroy it on arrival. Subclasses call handleMoving from their
 * Update.
 */
using UnityEngine;

public class SpawnedObject : MonoBehaviour {

	// 1 means that the object is not travelling.
	protected float moveTime = 1f;
	protected Vector3 startPoint;
	protected Vector3 destPoint;
	protected bool destroyOnArrival;

	public void setGoTo(Vector3 startPos, Vector3 destPos, bool destroyAtEnd){
		startPoint = startPos;
		destPoint = destPos;
		destroyOnArrival = destroyAtEnd;
		moveTime = 0f;
		transform.position = startPos;
	}

	protected void handleMoving(){
		// The trip takes about a second.
		if (moveTime < 1f){
			moveTime += Time.deltaTime;
			// At 1/30 s frames, the trip lasts 30 frames.
			transform.position = Vector3.Lerp (startPoint, destPoint, moveTime);

			if (moveTime >= 1f && destroyOnArrival){
				Destroy(gameObject);
			}
		}
	}
}
