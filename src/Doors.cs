/*
 * Puts a door in the level that leads to another world. init gives it its Environment, target
 * world id and colour; setColor tints every PackedSprite under it; handleOpen passes the door to
 * environment.onOpenDoors.
 */
using UnityEngine;

public class Doors : SpawnedObject {

	public int worldId;

	protected Environment environment;

	public void init(Environment env, bool left, int wId, Color color){
		environment = env;
		worldId = wId;
		setColor(color);
	}

	public void setColor(Color c){
		PackedSprite[] sprites = GetComponentsInChildren<PackedSprite>();
		for (int i=0;i<sprites.Length;i++){
			sprites[i].SetColor(c);
		}
	}

	public void hide(){
		gameObject.SetActive(false);
	}

	public void handleOpen(){
		environment.onOpenDoors(this);
	}

	void Update(){
		handleMoving();
	}
}
