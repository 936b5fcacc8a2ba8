/*
 * Keeps a row of ground pieces under bottomPart spanning leftSide to rightSide, adding pieces at
 * either end as those sides move. It tints pieces by depth and scales the world in or out.
 * spawnInitialGrounds must run first, as it sets the sides and the first piece.
 */
using UnityEngine;
using System.Collections.Generic;

public class World : MonoBehaviour {

	public string worldName;
	public GameObject bottomPart;
	public GroundObject groundPrefab;

	protected Transform leftSide;
	protected Transform rightSide;
	protected List<GroundObject> grounds = new List<GroundObject>();

	protected float scaleTime = 1f;
	protected Vector3 startScale;
	protected Vector3 destScale;

	public void spawnInitialGrounds(Transform left, Transform right){
		leftSide = left;
		rightSide = right;

		GroundObject first = spawnGround();
		// The first piece starts at the left side's x, at bottomPart's height and depth.
		first.transform.position = new Vector3(left.position.x, bottomPart.transform.position.y, bottomPart.transform.position.z);
		grounds.Add(first);

		spawnMissingGrounds();
	}

	protected GroundObject spawnGround(){
		GroundObject ground = Instantiate(groundPrefab);
		ground.transform.parent = bottomPart.transform;
		return ground;
	}

	protected void spawnMissingGrounds(){
		// Each next piece goes at the previous piece's end.
		while (grounds[0].transform.position.x > leftSide.position.x){
			GroundObject ground = spawnGround();
			// The new piece goes one piece length left of the current first piece, since end minus
			// origin is the length: 10 units, so -12 gives -22.
			ground.transform.position = grounds[0].transform.position - (ground.end.position - ground.transform.position);
			grounds.Insert(0, ground);
		}

		// With the first piece at -12 (ending at -2) and the right side at 12, pieces are added at
		// -2 and at 8, and adding stops once the last end, 18, reaches past 12.
		while (grounds[grounds.Count-1].end.position.x < rightSide.position.x){
			GroundObject ground = spawnGround();
			ground.transform.position = grounds[grounds.Count-1].end.position;
			grounds.Add(ground);
		}
	}

	public void checkSpawnGround(float camZ, Color minColor, Color maxColor){
		spawnMissingGrounds();

		// The same depth rule as Environment.updateBackColor uses for sprites.
		for (int i=0;i<grounds.Count;i++){
			Renderer[] renderers = grounds[i].currentRenderers;
			for (int j=0;j<renderers.Length;j++){
				// A depth of 20 in front of the camera gives 1 / 2 = 0.5. Any depth up to 10
				// clamps to 1, and a point behind the camera clamps to 0.01.
				float delta = Mathf.Clamp(1f / ((renderers[j].transform.position.z - camZ) / 10f), 0.01f, 1f);
				renderers[j].material.color = Color.Lerp(minColor, maxColor, delta);
			}
		}
	}

	public void hide(){
		startScale = transform.localScale;
		destScale = Vector3.zero;
		scaleTime = 0f;
	}

	public void show(){
		startScale = Vector3.zero;
		destScale = transform.localScale;
		scaleTime = 0f;
	}

	void Update(){
		// The scale changes over about 0.3 s.
		if (scaleTime < 1f){
			// Three times deltaTime gives about 10 frames of 1/30 s.
			scaleTime += Time.deltaTime * 3f;
			transform.localScale = Vector3.Lerp(startScale, destScale, scaleTime);
		}
	}
}
