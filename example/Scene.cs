// What the Unity scene file would hold, built in code, with blank placeholder art: prefabs are
// built inactive and only copied.
using UnityEngine;

public class Scene {

	public GameEngine engine;
	public Environment environment;
	public FollowCamera followCamera;

	public static Scene build(int maskId, int startWorldId){
		// Clears any objects and time left from an earlier build, so each Scene starts empty at t
		// = 0.
		PlayerLoop.Reset();
		Scene scene = new Scene();

		GameObject camObj = obj("Camera", null, new Vector3(0f, 5f, -10f));
		scene.followCamera = camObj.AddComponent<FollowCamera>();
		// The Camera component sits on an inner child, so cam.transform.position is the camera
		// object's position plus Vector3.zero.
		scene.followCamera.innerTransform = obj("Inner", camObj, Vector3.zero).transform;
		scene.followCamera.cam = scene.followCamera.innerTransform.gameObject.AddComponent<Camera>();

		PartyPeople party = obj("Party", null, Vector3.zero).AddComponent<PartyPeople>();
		// The spawn points are children of the camera and move with it: from the camera at (0, 5,
		// -10), the local (-12, -5, 10) starts at the world point (-12, 0, 0).
		party.leftSpawnPoint = obj("LeftSpawn", camObj, new Vector3(-12f, -5f, 10f)).transform;
		party.rightSpawnPoint = obj("RightSpawn", camObj, new Vector3(12f, -5f, 10f)).transform;

		PeopleGenerator generator = obj("Generator", null, Vector3.zero).AddComponent<PeopleGenerator>();
		// Guest prefabs carry mask ids 1 to 3, and PeopleGenerator picks among them by world index
		// modulo 3.
		generator.peoplePrefabs = new Person[]{ person("Guest0", 1, PersonSpecialAbility.NONE), person("Guest1", 2, PersonSpecialAbility.NONE), person("Guest2", 3, PersonSpecialAbility.NONE) };
		generator.specialPrefabs = new Person[]{ person("Dancer", 4, PersonSpecialAbility.FASTER) };

		Environment env = obj("Environment", null, Vector3.zero).AddComponent<Environment>();
		scene.environment = env;
		env.partyPeople = party;
		env.peopleGenerator = generator;
		// currentWorld starts as an empty World, with no name, under a Worlds parent object.
		env.currentWorld = obj("Placeholder", obj("Worlds", null, Vector3.zero), Vector3.zero).AddComponent<World>();
		env.worldPrefabs = new World[]{ world("Garden"), world("Ballroom"), world("Rooftop") };
		env.levelColors = new Color[]{ new Color(1f, 0.8f, 0.4f), new Color(0.4f, 0.6f, 1f), new Color(1f, 0.4f, 0.7f), new Color(0.5f, 1f, 0.5f) };

		GameObject doorsObj = prefab("Doors");
		doorsObj.AddComponent<PackedSprite>();
		GameObject opening = obj("OpeningCollid", doorsObj, Vector3.zero);
		// The trigger is on a child, and that child is handed the Doors component of the root. At
		// 1 by 100 by 100, it overlaps a Person's collider mainly by x distance.
		opening.AddComponent<OpeningCollid>().doors = doorsObj.AddComponent<Doors>();
		box(opening, new Vector3(1f, 100f, 100f), true);
		env.doorsPrefab = doorsObj;

		env.worldsMapping = obj("Mapping", null, Vector3.zero).AddComponent<WorldsMapping>();
		env.worldsMapping.worlds = new WorldsMapping.Destinations[3];
		for (int i=0;i<3;i++){
			// World i leads to (i + 1) % 3 and (i + 2) % 3, so world 0 leads to 1 and 2, and world
			// 2 leads to 0 and 1: each world's doors reach the other two.
			env.worldsMapping.worlds[i] = new WorldsMapping.Destinations{ ids = new int[]{ (i + 1) % 3, (i + 2) % 3 } };
		}

		GameEngine engine = obj("GameEngine", null, Vector3.zero).AddComponent<GameEngine>();
		scene.engine = engine;
		engine.environment = env;
		engine.followCamera = scene.followCamera;
		// The player prefab wears mask id 0, unlike every guest prefab.
		engine.playerPrefab = person("Player", 0, PersonSpecialAbility.NONE).gameObject;
		engine.startWorldId = startWorldId;
		engine.masks = new Mask[3];
		int[] mocs = new int[]{ 1, 3, 7 };
		for (int i=0;i<3;i++){
			engine.masks[i] = prefab("Mask" + i).AddComponent<Mask>();
			engine.masks[i].maskId = i;
			engine.masks[i].moc = mocs[i];
			// Mask i gets moc 1, 3 or 7 and starting level i.
			engine.masks[i].startingLevelIndex = i;
		}
		// The mask argument indexes masks directly, so it must be 0, 1 or 2, or the array index
		// throws.
		engine.masks[maskId].setSelected(true);
		// Score is element 0 and coins element 1.
		engine.uiSprites = new PackedSprite[]{ obj("Score", null, Vector3.zero).AddComponent<PackedSprite>(), obj("Coins", null, Vector3.zero).AddComponent<PackedSprite>() };
		engine.stepSound = obj("step", null, Vector3.zero).AddComponent<AudioSource>();
		engine.maskDropSound = obj("mask drop", null, Vector3.zero).AddComponent<AudioSource>();

		return scene;
	}

	static GameObject obj(string name, GameObject parent, Vector3 localPos){
		GameObject go = new GameObject(name);
		// A null parent makes a root object. Setting localPosition after the parent makes the
		// given position relative to it.
		go.transform.parent = parent == null? null : parent.transform;
		go.transform.localPosition = localPos;
		return go;
	}

	static GameObject prefab(string name){
		GameObject go = new GameObject(name);
		// Prefabs are inactive, so PlayerLoop never wakes or updates them, while
		// Object.Instantiate activates each copy.
		go.SetActive(false);
		return go;
	}

	static void box(GameObject go, Vector3 size, bool trigger){
		BoxCollider bc = go.AddComponent<BoxCollider>();
		bc.size = size;
		bc.isTrigger = trigger;
	}

	// Hands at the sides; body -> collider and head -> mask, each collider two levels below the Person.
	static Person person(string name, int maskId, PersonSpecialAbility ability){
		GameObject root = prefab(name);
		Person p = root.AddComponent<Person>();
		p.maskId = maskId;
		p.specialAbility = ability;
		// Kinematic, so the stub's gravity leaves it alone. The Rigidbody still lets its colliders
		// set off triggers, such as the doors' opening.
		root.AddComponent<Rigidbody>().isKinematic = true;
		p.leftHand = obj("LeftHand", root, new Vector3(-0.5f, 1f, 0f)).transform;
		p.rightHand = obj("RightHand", root, new Vector3(0.5f, 1f, 0f)).transform;
		GameObject body = obj("Body", root, new Vector3(0f, 0.5f, 0f));
		body.AddComponent<PackedSprite>();
		// The body box is a trigger and the mask box is not.
		box(obj("BodyCollider", body, Vector3.zero), Vector3.one, true);
		GameObject mask = obj("Mask", obj("Head", root, new Vector3(0f, 1.5f, 0f)), Vector3.zero);
		p.mask = mask.AddComponent<Mask>();
		p.mask.maskId = maskId;
		box(mask, new Vector3(0.5f, 0.5f, 0.5f), false);
		return p;
	}

	static World world(string name){
		World w = prefab(name).AddComponent<World>();
		w.worldName = name;
		for (int i=1;i<=3;i++){
			// Three background sprites at x -8, 0 and 8, each 3 units up, at z 10, 20 and 30.
			obj("Back" + i, w.gameObject, new Vector3(i * 8f - 16f, 3f, i * 10f)).AddComponent<PackedSprite>();
		}
		w.bottomPart = obj("Bottom", w.gameObject, Vector3.zero);
		// The floor is 1 unit thick and centred at y -0.5, so its top is at y 0.
		box(obj("Floor", w.bottomPart, new Vector3(0f, -0.5f, 0f)), new Vector3(1000f, 1f, 1000f), false);
		GameObject ground = prefab(name + "Ground");
		w.groundPrefab = ground.AddComponent<GroundObject>();
		// The End child sits 10 units to the right of the piece's origin, so World lays ground
		// pieces 10 units apart.
		w.groundPrefab.end = obj("End", ground, new Vector3(10f, 0f, 0f)).transform;
		w.groundPrefab.currentRenderers = new Renderer[]{ obj("Tile", ground, new Vector3(5f, -0.5f, 0f)).AddComponent<Renderer>() };
		return w;
	}
}
