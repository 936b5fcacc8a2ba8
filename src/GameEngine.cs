/*
 * Joins Environment to the camera, the masks, the sounds and the UI sprites. Start sets up the
 * environment, then aims the camera at its player, then starts play. Each Update gives the
 * environment the camera's bend angle before handleEnv runs, then recolours the background by the
 * camera's depth. The other public methods turn game events into camera moves, sounds or log
 * lines.
 */
using UnityEngine;

public class GameEngine : MonoBehaviour {

	public Environment environment;
	public FollowCamera followCamera;
	// Indexed by maskId.
	public Mask[] masks;
	public GameObject playerPrefab;
	public int startWorldId;
	public PackedSprite[] uiSprites;
	public AudioSource stepSound;
	public AudioSource maskDropSound;

	void Start(){
		environment.init(this);
		// This runs after environment.init, so the camera follows the player the environment gives
		// back once it is set up.
		followCamera.init(environment.getPlayer().transform, this);
		environment.setPlaying();
	}

	void Update(){
		environment.setCamBend(followCamera.getBendAngle());
		environment.handleEnv();
		environment.updateBackColor(followCamera.transform.position.z);
	}

	public Mask getCurrentMaskPrefab(){
		for (int i=0;i<masks.Length;i++){
			// Returns the first SELECTED mask, or null when none is selected, and getCurrentMaskId
			// then throws.
			if (masks[i].maskType == MaskState.SELECTED){
				return masks[i];
			}
		}
		return null;
	}

	public int getCurrentMaskId(){
		return getCurrentMaskPrefab().maskId;
	}

	public int getMaskMoc(int id){
		// The id indexes masks directly, so it must be from 0 to masks.Length - 1.
		return masks[id].moc;
	}

	public GameObject getPlayerPrefab(){
		return playerPrefab;
	}

	public int getStartWorldId(){
		return startWorldId;
	}

	public void showNextLevel(string levelName){
		Debug.Log("Level: " + levelName);
	}

	public void onOpenDoors(Doors dr){
		// An opened door switches the world only while canSwitchWorld allows it.
		if (environment.canSwitchWorld()){
			environment.switchWorld(dr);
		}
	}

	public void onWorldSwitch(){
		followCamera.updateToNumber(environment.getPeopleNumber());
	}

	public void handleNumberChanged(int number, int maxNumber, Person p){
		followCamera.updateToNumber(environment.getPeopleNumber());
	}

	public void playStep(){
		stepSound.Play();
	}

	public void handleMaskDropped(){
		maskDropSound.Play();
	}

	public void handleSpawned(bool left, Person pers){
		Debug.Log("Guest from the " + (left? "left" : "right"));
	}

	public void colorUISprites(Color c){
		for (int i=0;i<uiSprites.Length;i++){
			uiSprites[i].SetColor(c);
		}
	}

	public void handleEnd(){
		followCamera.startShaking();

		Debug.Log("Score: " + environment.getScore() + ", coins: " + environment.getCoins() + ", time: " + environment.getCurrentTime().ToString("0.0") + " s, most people: " + environment.getPeopleMax() + ", masks: " + string.Join(" ", environment.getMasksIds()));
	}

	public void handleCamMoveEnd(){
		// The spawn sides go to the view's edges at the chain's depth.
		float depth = environment.getPlayer().transform.position.z - followCamera.cam.transform.position.z;

		// With the camera at z -10 and the player at z 0, depth is 10. The stub camera then puts
		// the sides about 10.3 units left and right of the camera, at the camera's height.
		environment.setLeftSide(followCamera.cam.ViewportToWorldPoint(new Vector3(0f, 0.5f, depth)));
		environment.setRightSide(followCamera.cam.ViewportToWorldPoint(new Vector3(1f, 0.5f, depth)));
	}

	public void performContinue(){
		environment.performContinue();
		// The camera is aimed again at whatever getPlayer returns after the continue, and its
		// shaking from the end is stopped.
		followCamera.init(environment.getPlayer().transform, this);
		followCamera.setShaking(false);
	}
}
