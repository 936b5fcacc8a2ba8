/*
 * Stands for a chain member or a guest on the way. Until stick is called, Update compares its x
 * with the facing hand of destPerson and calls environment.handleSticked once within reach; after
 * that it sways about z. Trips come from SpawnedObject, and init and destPerson must be set before
 * a guest updates.
 */
using UnityEngine;

public class Person : SpawnedObject {

	public Transform leftHand;
	public Transform rightHand;
	public int maskId;
	public PersonSpecialAbility specialAbility;
	public Mask mask;

	protected Environment environment;
	protected bool left;
	protected bool sticked;
	protected bool alive = true;
	protected Person destPerson;
	protected float animFactor;
	protected float reach = 0.5f;

	public void init(Environment env, int number, bool l){
		environment = env;
		left = l;
		mask.init(env);
	}

	public void setGoTo(Vector3 startPos, Vector3 destPos, Person destPers){
		destPerson = destPers;
		setGoTo(startPos, destPos, false);
	}

	public bool isLeft(){
		return left;
	}

	public bool isSticked(){
		return sticked;
	}

	public bool isAlive(){
		return alive;
	}

	public void setAnimFactor(float f){
		animFactor = f;
	}

	public void stick(){
		sticked = true;
		// Setting moveTime to 1 ends any trip still under way.
		moveTime = 1f;
	}

	public void die(){
		alive = false;
		mask.fallDown(transform);
	}

	public void setColor(Color c){
		PackedSprite[] sprites = GetComponentsInChildren<PackedSprite>();
		for (int i=0;i<sprites.Length;i++){
			sprites[i].SetColor(c);
		}
	}

	void Update(){
		handleMoving();

		if (sticked){
			// Sticked people dance in step with the chain.
			animFactor += Time.deltaTime;
			transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Sin(animFactor * 5f) * 5f);
		}
		else{
			// A guest joins once its end's hand comes within reach in x, or passes it.
			float dist = left? destPerson.leftHand.position.x - transform.position.x : transform.position.x - destPerson.rightHand.position.x;
			if (dist < reach){
				environment.handleSticked(this, left);
			}
		}
	}
}
