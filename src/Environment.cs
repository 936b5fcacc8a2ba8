/*
 * Runs one play session: people spawn at the left and right spawn points, walk to the party's
 * outer hands and stick to it, and enough sticks turn spawning over to doors that lead to another
 * world. A bend factor moves with held directions, party imbalance or camera tilt, and the session
 * ends when it reaches -1 or 1. Level colors fade over time and tint the backgrounds, doors,
 * people and UI. init must run first because it sets gameEngine, currentWorld and backSprites.
 * setPlaying then starts spawning through Update, and switchWorld and handleEnd change state from
 * outside calls.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;



public class Environment : MonoBehaviour {

	/// <summary>
	/// How fast holding a direction moves currentBendFactor, in units per second. handleSticked
	/// recomputes it from baseBendSpeed, which grows with each stick.
	/// </summary>
	protected float currentBendSpeed = 2f;
	protected float baseBendSpeed = 2f;
	/// <summary>
	/// Starts at 0. Reaching -1 ends the game toward the left and reaching 1 toward the right.
	/// </summary>
	protected float currentBendFactor;
	protected EnvState envState;
	protected GameEngine gameEngine;

	protected float currentPartyFactor;

	public PartyPeople partyPeople;
	public PeopleGenerator peopleGenerator;

	protected float lastSpawnTime;
	protected float currentSpawnTimeout = 1f;
	protected float playTime;

	protected bool spawnDoors;

	protected float minDist = 0.2f;
	protected bool canSpawn = true;
	protected float spawnMargin = 2f;

	protected int spawnedPeople;

	/// <summary>
	/// Index 0 is the left side and 1 the right. A flag is true while a person from that side is
	/// still walking in, and handleSticked clears it.
	/// </summary>
	protected bool[] spawnedOnSides = new bool[2];
	/// <summary>
	/// True once doors have spawned on that side. Both true stops person spawning.
	/// </summary>
	protected bool[] spawnedDoorsOnSides = new bool[2];

	/// <summary>
	/// Total people stuck in this session. It is the score and sets when doors appear, through
	/// shouldSpawnPeople.
	/// </summary>
	protected ObscuredInt stickedNumber = 0;

	/// <summary>
	/// Every spawnedPeople count divisible by this asks the generator for a special person, so the
	/// 5th, 10th and so on.
	/// </summary>
	protected int specialNumber = 5;


	protected ObscuredInt currentCoins;

	public World currentWorld;
	protected PackedSprite[] backSprites;

	protected List<int> masksIds;

	protected int currentLevel;
	protected int prevLevel;

	protected float currentPow = 0.75f;

	protected float chairMargin = 3f;

	public Color[] levelColors; 

	protected List<int> destIds;

	protected int minToRem = 3;
	protected float remDiff = 3f;

	public GameObject doorsPrefab;
	protected List<Doors> currentDoors;

	public World[] worldPrefabs;
	protected bool canSwitch = false;

	protected Color minColor = Color.black;
	protected Color maxColor = Color.white;
	protected float prevCamZ;

	protected int currentWorldIndex  = 0;

	protected float stepVal = 1f;
	protected float lastStepTime =0f;

	protected Color startColor;
	protected Color destColor;
	protected float colorChangeTime;

	protected float currentColorChangeSpeed;

	/// <summary>
	/// Indexed by the mask's moc minus one. With seven entries, a moc outside 1..7 goes out of
	/// range.
	/// </summary>
	protected float[] bendModifiers = new float[]{1f, 0.95f, 0.9f, 0.85f, 0.8f, 0.75f, 0.7f};
	/// <summary>
	/// Exponent in getCurrentStageStrength, picked by the mask's speed index in init.
	/// </summary>
	protected float[] pows = new float[]{0.8f, 0.75f, 0.7f, 0.68f, 0.67f, 0.66f, 0.65f};
	protected int[] worldVals = new int[]{5, 10, 15, 30, 50, 70, 100, 130, 160, 200, 250};

	protected float[] moveSpeeds = new float[] {5f, 6f, 7f, 7.5f, 8f, 8.5f, 9f};

	protected float switchRemoveFactor = 0.4f;
	/// <summary>
	/// Fraction of the party cleared on a world switch, chosen per speed index in init.
	/// </summary>
	protected float[] removePeopleFactors = new float[]{0.4f, 0.45f, 0.5f, 0.525f, 0.55f, 0.575f, 0.6f};
	protected float camBend = 0f;
	public WorldsMapping worldsMapping; 

	protected bool blowingIn = true;

	protected int colorChangeNumber = 10;

	protected float colorChangeSpeed = 0.5f;
	/// <summary>
	/// People count saved by handleEnd. After a continue it is added into the stage strength.
	/// </summary>
	protected float continueMaxVal;

	protected float camBendStrength = 1f;
	protected bool alreadyContinued = false;

	protected bool prevCanSpawn = true;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Has the world build its starting ground between the two spawn points, then caches every
	/// PackedSprite under it for tinting. It must rerun whenever currentWorld changes.
	/// </summary>
	protected void initBacks(){

		currentWorld.spawnInitialGrounds(partyPeople.leftSpawnPoint, partyPeople.rightSpawnPoint);
		backSprites = currentWorld.transform.GetComponentsInChildren<PackedSprite>();

	}

	public void updateBackColor(float camZ){
		// Saved so color changes can re-tint the backgrounds without a new camera position.
		prevCamZ = camZ;
		
		for (int i=0;i<backSprites.Length;i++){

			// Depth is measured from the camera in units of 10, and its reciprocal is the
			// brightness. A sprite 20 units ahead gets delta 0.5, halfway between minColor and
			// maxColor. Sprites behind the camera give negative values, which the clamp pins to
			// 0.01.
			float delta = backSprites[i].transform.position.z - camZ;
			// A sprite exactly at camZ divides by zero, giving infinity, which the clamp turns
			// into full maxColor.
			delta /= 10f;
			delta = 1f / delta;
			delta = Mathf.Clamp (delta, 0.01f, 1f);

			backSprites[i].SetColor(Color.Lerp (minColor, maxColor, delta));
		}

		currentWorld.checkSpawnGround(camZ, minColor, maxColor);
	}

	public List<Person> getPeople(){
		return partyPeople.getConnectedPeople();
	}

	/// <summary>
	/// Starts the fade to the level 0 color and shows the current world's name.
	/// </summary>
	public void setPlaying(){
		envState = EnvState.PLAYING;

		handleLevelChange(0, colorChangeSpeed);
		gameEngine.showNextLevel(currentWorld.worldName);

	}

	public bool isEnded(){
		return envState == EnvState.END;
	}

	public void increaseCoins(int coins){
		// ObscuredInt is read as an int, added to, and stored back.
		currentCoins = (int)currentCoins + coins;
	}

	public int getCoins(){
		return (int)currentCoins;
	}

	// Update is called once per frame
	void Update () {
		if (isPlaying()){
			handleSpawnNext();
		}

		handleColorDiffing();
	}

	protected float getBendModifier(int ind){
		return bendModifiers[ind];
	}

	protected float getPow(int ind){
		return pows[ind];
	}

	/// <summary>
	/// The order of steps matters here. The mask prefab's moc gives the speed index curInd, which
	/// picks the move speed, pow and remove factor. Example: a moc of 1 gives index 0, speed 5, pow
	/// 0.8 and remove factor 0.4. maxColor is set to black so the first fade starts from black. A
	/// nonzero start world overrides the mask's startingLevelIndex. initWorld must come before
	/// prepareEnv, which reads currentWorld.
	/// </summary>
	public void init(GameEngine gameE){
		gameEngine = gameE;

		masksIds = new List<int>();
		Mask maskPref = gameEngine.getCurrentMaskPrefab();
		int curInd = gameEngine.getMaskMoc(maskPref.maskId)-1;

		Debug.Log("Speed index: " + curInd);


		partyPeople.init(gameEngine.getPlayerPrefab(), this, gameEngine.getCurrentMaskId(), moveSpeeds[curInd]);

		currentBendSpeed = baseBendSpeed * getBendModifier(maskPref.moc-1);


		currentPow = getPow(curInd);
		switchRemoveFactor = removePeopleFactors[curInd];

		maxColor = Color.black;

		currentWorldIndex = gameEngine.getStartWorldId() != 0? gameEngine.getStartWorldId() : maskPref.startingLevelIndex;
		Debug.Log("HAS current world: " + currentWorldIndex + " " + maskPref.maskId);

		initWorld(currentWorldIndex);
		prepareEnv();
	}

	/// <summary>
	/// Recreates the player and resets the bend to 0. alreadyContinued makes later stage strength
	/// count continueMaxVal.
	/// </summary>
	public void performContinue(){
		partyPeople.createPlayer(this, gameEngine.getCurrentMaskId(), gameEngine.getPlayerPrefab());

		updateToColor(maxColor);

		canSpawn = true;
		envState = EnvState.PLAYING;
		alreadyContinued = true;

		currentBendFactor = 0f;


	}

	/// <summary>
	/// Resets the per-world spawn state. It is called from init and from switchWorld after
	/// currentWorld is replaced.
	/// </summary>
	protected void prepareEnv(){

		spawnedOnSides[0] = false;
		spawnedOnSides[1] = false;

		spawnedDoorsOnSides[0] = false;
		spawnedDoorsOnSides[1] = false;

		initBacks();	

		currentDoors = new List<Doors>();
		spawnDoors = false;
		canSwitch = false;
		canSpawn = true;


	}



	public Person getPlayer(){
		return partyPeople.getPlayer();
	}

	/// <summary>
	/// Grows more slowly than the head count. For example, 16 people with pow 0.75 gives 8. After a
	/// continue with 16 saved, 32^0.75 gives about 13.45.
	/// </summary>
	protected float getCurrentStageStrength(){
		if (!alreadyContinued){
			return Mathf.Pow (partyPeople.getPeopleNumber(), currentPow);
		}
		else{
			return Mathf.Pow (partyPeople.getPeopleNumber() + continueMaxVal, currentPow);
		}
	}

	/// <summary>
	/// Once the timeout has passed, each side without a walking person or doors gets a new person.
	/// When canSpawn is off and doors are due, each free side gets doors instead. spawnNewPerson
	/// does not touch lastSpawnTime, so the side flags are what keep a side from spawning twice.
	/// </summary>
	protected void handleSpawnNext(){
		if (canSpawn && Time.time - lastSpawnTime > currentSpawnTimeout){
			for (int i=0;i<spawnedOnSides.Length;i++){
				if (!spawnedOnSides[i] && !spawnedDoorsOnSides[i]){
					spawnNewPerson(i == 0);
				}	
			}	

			// Both sides hold doors, so no more people spawn in this world.
			if (spawnedDoorsOnSides[0] && spawnedDoorsOnSides[1]){
				canSpawn = false;
			}
		}
		else{
			if (spawnDoors && Time.time - lastSpawnTime > currentSpawnTimeout){
				for (int i=0;i<spawnedDoorsOnSides.Length;i++){
					if (!spawnedDoorsOnSides[i] && !spawnedOnSides[i]){
						spawnNewDoors(i == 0);
					}	
				}	
			}
		}

		partyPeople.handleBend(getBendFactor());

		playTime += Time.deltaTime;

		// The step rate follows bend times move speed; see handleStep.
		handleStep (getBendFactor() * partyPeople.getMoveSpeed());
	}

	public void onOpenDoors(Doors dr){
		gameEngine.onOpenDoors(dr);

	}

	/// <summary>
	/// Clears a share of the party, for example 20 people times 0.4 is 8, cast down to an int. The
	/// new world is placed at the player's x with the old world's y and z. The old world is hidden
	/// and destroyed 0.3 s later. prepareEnv then rebuilds the cached sprites for the new world.
	/// lastSpawnTime is reset so the first spawn waits a full timeout, and the last camera z
	/// re-tints the new backs.
	/// </summary>
	public void switchWorld(Doors doors){
		hideDoors();

		currentLevel++;


		handleLevelChange(currentLevel, colorChangeSpeed);

		prevLevel = currentLevel;

		partyPeople.clearPeople(currentWorld.bottomPart.transform, doors.transform, (int)(partyPeople.getPeopleNumber()*switchRemoveFactor));

		World worldPref = getWorld(doors.worldId);

		GameObject worldObj = GameObject.Instantiate(worldPref.gameObject);
		worldObj.transform.position = new Vector3(partyPeople.getPlayer().transform.position.x, currentWorld.transform.position.y, currentWorld.transform.position.z);

		worldObj.transform.parent = currentWorld.transform.parent;

		currentWorld.hide();

		Destroy(currentWorld.gameObject, 0.3f);
		
		currentWorld = worldObj.GetComponent<World>();
		currentWorld.show();

		prepareEnv();



		currentWorldIndex = doors.worldId;

		gameEngine.showNextLevel(worldPref.worldName);
		lastSpawnTime = Time.time;

		updateBackColor(prevCamZ);

		gameEngine.onWorldSwitch();

	}

	/// <summary>
	/// Reads currentWorld's parent before the null check, so currentWorld must already be set when
	/// this runs.
	/// </summary>
	protected void initWorld(int worldId){

		World worldPref = getWorld(worldId);
		
		GameObject worldObj = GameObject.Instantiate(worldPref.gameObject);
		worldObj.transform.position = Vector3.zero;
		worldObj.transform.parent = currentWorld.transform.parent;
		
		if (currentWorld != null){
			Destroy (currentWorld.gameObject);
		}
		
		currentWorld = worldObj.GetComponent<World>();
	}

	public bool canSwitchWorld(){
		return canSwitch;
	}

	/// <summary>
	/// Wraps the id. For example, id 7 with 5 prefabs gives prefab 2.
	/// </summary>
	public World getWorld(int worldId){
		return worldPrefabs[worldId % worldPrefabs.Length];
	}

	protected void hideDoors(){
		for (int i=0;i<currentDoors.Count;i++){
			currentDoors[i].hide();
		}
	}

	/// <summary>
	/// One step sound every stepVal divided by |val| seconds. For example, val 0.5 plays a step
	/// every 2 s. Zero plays nothing.
	/// </summary>
	protected void handleStep(float val){
		if (val == 0){
			return;
		}

		if (Time.time - lastStepTime > stepVal / Mathf.Abs(val)){
			lastStepTime = Time.time;
			gameEngine.playStep();
		}
	}

	/// <summary>
	/// The door ends up 0.8 further in z than a person would.
	/// </summary>
	protected void spawnNewDoors(bool left){
		GameObject doorsObj = GameObject.Instantiate(doorsPrefab);

		Doors doors = doorsObj.GetComponent<Doors>();



		doors.transform.parent = transform;
		Vector3 startPos = left? partyPeople.leftSpawnPoint.position : partyPeople.rightSpawnPoint.position;
		Person dest = partyPeople.getDest(left);
		Vector3 destPos = getDestPosition (startPos, left?dest.leftHand.position : dest.rightHand.position);
		destPos += new Vector3(0f, 0, 0.8f);

		// The first doors in a world refill the destination pool from worldsMapping. Each doors
		// takes a random id and removes it, so the two sides get different worlds when the mapping
		// has at least two ids.
		if (currentDoors.Count == 0){
			destIds = new List<int>();
			int[] ids = worldsMapping.getIds(currentWorldIndex);
			destIds.AddRange(ids);
		}

		int curId = Random.Range(0, destIds.Count);
		doors.init(this, left, destIds[curId], getCurrentColor());

		destIds.RemoveAt(curId);

		doors.setGoTo(startPos, destPos, false);
		doors.transform.parent = currentWorld.transform;

		spawnedDoorsOnSides[left?0:1] = true;

		currentDoors.Add(doors);


	}

	protected void spawnNewPerson(bool left){
		// Counted before the check, so the 5th, 10th and later spawns are asked for as special.
		spawnedPeople++;
		Person pers = peopleGenerator.getNextPerson(currentWorldIndex,spawnedPeople % specialNumber == 0 && spawnedPeople>0);

		pers.transform.parent = currentWorld.bottomPart.transform;

		Vector3 startPos = left? partyPeople.leftSpawnPoint.position : partyPeople.rightSpawnPoint.position;
		Person dest = partyPeople.getDest(left);
		Vector3 destPos = getDestPosition (startPos, left?dest.leftHand.position : dest.rightHand.position);


		pers.init(this, partyPeople.getPeopleNumber(), left);
		pers.setGoTo(startPos, destPos, dest);


		partyPeople.addTempPerson(pers);

		spawnedOnSides[left? 0 : 1] = true;

		gameEngine.handleSpawned(left, pers);

	}

	/// <summary>
	/// Retargets every walking person from where it stands to the party's current end hands, since
	/// the ends move when people stick or leave.
	/// </summary>
	protected void updatePeopleOnStick(){
		List<Person> tempPeople = partyPeople.getTempPeople();

		for (int i=0;i<tempPeople.Count;i++){
			bool left = tempPeople[i].isLeft();

			Person dest = partyPeople.getDest(left);
			Vector3 destPos = getDestPosition (tempPeople[i].transform.position, left?dest.leftHand.position : dest.rightHand.position);

			tempPeople[i].setGoTo(tempPeople[i].transform.position, destPos, dest);
		}
	}

	protected void removePeople(int count){
		// People are sent 5 units past each spawn point. The spawn timer restarts before the
		// walkers are retargeted.
		partyPeople.removePeople(partyPeople.leftSpawnPoint.position - Vector3.right*5, partyPeople.rightSpawnPoint.position + Vector3.right*5, count, currentWorld.bottomPart.transform);
		lastSpawnTime = Time.time;

		updatePeopleOnStick();

		partyPeople.updateToStick();
	}

	public void removePeople(){
		removePeople (getCurrentMaxRemove());
	}

	/// <summary>
	/// The integer Random.Range excludes its upper bound, so this returns 3, 4 or 5.
	/// </summary>
	protected int getCurrentMaxRemove(){
		return minToRem+Random.Range(0, (int)remDiff);
	}

	/// <summary>
	/// Keeps the start's y and z, takes the hand's x, then moves back toward the start by a random
	/// fraction from getMinMaxFactor. Example: start x 10, hand x 2 and fraction 0.4 give x 5.2.
	/// </summary>
	protected Vector3 getDestPosition(Vector3 startPos, Vector3 dPos){
		Vector3 normPos = new Vector3(dPos.x, startPos.y, startPos.z);

		Vector3 delta = startPos - normPos;

		float min;
		float max;

		getMinMaxFactor(out min, out max);

		return normPos + delta * (min + Random.value * (max - min));
	}

	/// <summary>
	/// Both bounds grow with party size. For example, 10 people give 0.4 to 0.7. max hits its 0.9
	/// cap at 20 people and min hits its 0.7 cap at 40.
	/// </summary>
	protected void getMinMaxFactor(out float min, out float max){
		min = 0.3f;
		max = 0.5f;

		int peopleNumber = partyPeople.getPeopleNumber();

		min += peopleNumber * 0.01f;
		max += peopleNumber * 0.02f;

		min = Mathf.Clamp(min, 0.3f, 0.7f);
		max = Mathf.Clamp (max, 0.5f, 0.9f);

	}

	public int getScore(){
		return (int)stickedNumber;
	}

	public List<int> getMasksIds(){
		return masksIds;
	}

	protected Color getColor(int level){
		return levelColors[level % levelColors.Length];
	}

	public Color getCurrentColor(){
		return maxColor;
	}

	/// <summary>
	/// Fades from the current maxColor to the level's color. At speed 0.5 the fade takes 2 seconds.
	/// </summary>
	protected void handleLevelChange(int level, float speed){
		startColor = maxColor;
		destColor = getColor(level);
		colorChangeTime = 0f;
		blowingIn = true;

		currentColorChangeSpeed = speed;

	}

	protected void handleColorDiffing(){
		if (colorChangeTime < 1f){
			colorChangeTime += Time.deltaTime * currentColorChangeSpeed;
			// colorChangeTime can pass 1 on the last frame, and Color.Lerp clamps it, so the fade
			// lands exactly on destColor.
			maxColor = Color.Lerp (startColor, destColor, colorChangeTime);

			updateToColor(maxColor);
		}
	}

	protected void updateToColor(Color cl){
		maxColor = cl;

		for(int i=0;i<currentDoors.Count;i++){
			currentDoors[i].setColor(maxColor);
		}
		
		partyPeople.changeColor(cl);
		peopleGenerator.changeColor(cl);
		updateBackColor(prevCamZ);

		gameEngine.colorUISprites(cl);
	}

	/// <summary>
	/// Ignored unless playing. Each stick adds to baseBendSpeed in steps of 0.1 below 3, 0.05 below
	/// 4, and 0.01 above that. Starting from 2, about ten sticks reach 3. The hold speed becomes
	/// the larger of that base and party factor times stage strength times 1.5. The side is freed
	/// for the next spawn after 1 s, or at once for a FASTER person.
	/// </summary>
	public void handleSticked(Person p, bool left){
		if (isPlaying()){
			partyPeople.add (p, left);

			p.setAnimFactor(partyPeople.getAnimFactor());

			updatePeopleOnStick();

			stickedNumber++;

			if (!masksIds.Contains(p.maskId)){
				masksIds.Add(p.maskId);
			}

			currentCoins = (int)currentCoins + 1;

			gameEngine.handleNumberChanged((int)stickedNumber, partyPeople.getMaxPeopleNumber(), p);


			if (baseBendSpeed < 3f){
				baseBendSpeed += 0.1f;
			}
			else{
				if (baseBendSpeed < 4f){
					baseBendSpeed += 0.05f;
				}
				else{
					baseBendSpeed += 0.01f;
				}
			}

			currentPartyFactor = partyPeople.getCurrentBendFactor();


			currentBendSpeed = Mathf.Max (baseBendSpeed, currentPartyFactor*getCurrentStageStrength() * 1.5f);

			spawnedOnSides[left? 0 : 1] = false;

			lastSpawnTime = Time.time + (p.specialAbility == PersonSpecialAbility.FASTER?0f : 1f);

			// Once the level's quota is reached, people stop spawning and doors are requested, and
			// switching becomes allowed.
			if (shouldSpawnPeople()){
				canSpawn = true;
			}
			else{
				spawnDoors = true;
				canSpawn = false;
				canSwitch = true;
			}
		}
	}

	protected bool shouldSpawnPeople(){
		// Each level needs 10 more sticks. For example, at level 1 people spawn until 20.
		return stickedNumber < (currentLevel+1)*colorChangeNumber;
	}

	public void handleMaskDropped(){
		gameEngine.handleMaskDropped();
	}

	public void handlePress(Direction dir){
	}

	public void setLeftSide(Vector3 vect){
		// Puts the spawn point spawnMargin, 2 units, outside the given x and keeps its y and z.
		partyPeople.leftSpawnPoint.position = new Vector3(vect.x - spawnMargin, partyPeople.leftSpawnPoint.position.y, partyPeople.leftSpawnPoint.position.z);
	}

	public void setRightSide(Vector3 vect){
		partyPeople.rightSpawnPoint.position = new Vector3(vect.x + spawnMargin, partyPeople.rightSpawnPoint.position.y, partyPeople.rightSpawnPoint.position.z);
	}

	public bool isPlaying(){
		return envState == EnvState.PLAYING;
	}

	public float getBendFactor(){
		return currentBendFactor;
	}

	public void setCamBend(float cb){
		// 35 matches FollowCamera's largest random bend, so a 35 degree tilt with strength 1 moves
		// the bend by 1 per second.
		camBend = cb/35 * camBendStrength;
	}

	/// <summary>
	/// A tilted camera drives the drift when present. Otherwise party imbalance times stage
	/// strength drives it. Crossing either limit ends the game, with a negative value meaning left.
	/// </summary>
	public void handleEnv(){
		if (isPlaying()){
			currentPartyFactor = partyPeople.getCurrentBendFactor();


			if (camBend != 0f){
				currentBendFactor += Time.deltaTime * camBend;
			}
			else{

				currentBendFactor += Time.deltaTime * currentPartyFactor*getCurrentStageStrength();
			}

			if (currentBendFactor <= -1f || currentBendFactor >= 1f){
				handleEnd(currentBendFactor <= -1f);
			}
		}
	}

	/// <summary>
	/// LEFT lowers the factor and RIGHT raises it by currentBendSpeed per second. At a speed of 2,
	/// a hold goes from 0 to -1 in half a second.
	/// </summary>
	public void handleHold(Direction dir){
		if (isPlaying()){
			if (dir == Direction.LEFT){
				partyPeople.start();
				currentBendFactor -= Time.deltaTime * currentBendSpeed;
				if (currentBendFactor <= -1f){
					handleEnd(true);
					

				}
			}
			else{
				if(dir == Direction.RIGHT){
					partyPeople.start();
					currentBendFactor += Time.deltaTime * currentBendSpeed;
					if (currentBendFactor >= 1f){
						handleEnd(false);


					}
				}
			}
		}
	}

	public float getCurrentTime(){
		return playTime;
	}

	public int getPeopleMax(){
		return partyPeople.getMaxPeopleNumber();
	}

	public int getPeopleNumber(){
		return partyPeople.getPeopleNumber();
	}

	/// <summary>
	/// Saves the head count for a later continue and stops spawning. It clears the side flags so
	/// walkers still on the way don't block spawns after a continue.
	/// </summary>
	public void handleEnd(bool left){
		continueMaxVal = partyPeople.getPeopleNumber();

		prevCanSpawn = canSpawn;
		canSpawn = false;
		spawnedOnSides[0] = false;
		spawnedOnSides[1] = false;
		partyPeople.handleDied(left);

		envState = EnvState.END;
		gameEngine.handleEnd();

	}

}
