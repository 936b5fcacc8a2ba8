// The example host plays the engine's part: it builds the scene, runs frames of 1/30 s and reads
// one command a line from stdin.
using System.Linq;
using UnityEngine;

public class Program {

	/// <summary>
	/// Sent back as the reply to any unknown command, and to left, right or wait when the seconds
	/// are missing or do not parse as a float.
	/// </summary>
	public const string commands = "commands: left S, right S (hold that side for S seconds), wait S, continue, remove, shake, upside, normal, bend, state, quit";

	// Arguments: the mask to wear and the start world id.
	public static void Main(string[] args){
		// The first argument is the mask and the second the start world, and each defaults to 0.
		// int.Parse throws on text that is not a number.
		Scene scene = Scene.build(args.Length > 0? int.Parse(args[0]) : 0, args.Length > 1? int.Parse(args[1]) : 0);
		// One frame is needed before the first state line, because PlayerLoop.Step is what calls
		// Awake and Start, and GameEngine.Start sets the game up: (int)(1/30 * 30 + 0.5) gives 1
		// frame.
		play(scene, 1 / 30f, null);
		System.Console.WriteLine(state(scene));

		string line;
		// Reading stops at the end of input, or at a line that trims to quit.
		while ((line = System.Console.ReadLine()) != null && line.Trim() != "quit"){
			System.Console.WriteLine(command(scene, line));
		}
	}

	public static string command(Scene scene, string line){
		string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		string name = words.Length > 0? words[0] : "";
		float seconds = 0f;
		// Only these three take a number. A missing or bad number falls back to the help text, so
		// no frames run.
		if ((name == "left" || name == "right" || name == "wait") && (words.Length < 2 || !float.TryParse(words[1], out seconds))){
			return commands;
		}

		switch (name){
			case "left": play(scene, seconds, Direction.LEFT); break;
			case "right": play(scene, seconds, Direction.RIGHT); break;
			case "wait": play(scene, seconds, null); break;
			case "continue": scene.engine.performContinue(); break;
			case "remove": scene.environment.removePeople(); break;
			case "shake": scene.followCamera.startShaking(); break;
			case "upside": scene.followCamera.rotateUpside(true); break;
			case "normal": scene.followCamera.rotateUpside(false); break;
			case "bend": scene.followCamera.rotateRandomBend(); break;
			case "state": break;
			default: return commands;
		}
		// Every accepted command, state included, answers with the full state line.
		return state(scene);
	}

	// Runs the frames, holding that side in each.
	public static void play(Scene scene, float seconds, Direction? hold){
		// Seconds are rounded to whole 1/30 s frames: 1.25 s gives 37.5 + 0.5, so 38 frames. Zero
		// or negative seconds run none.
		for (int i=0;i<(int)(seconds * 30f + 0.5f);i++){
			PlayerLoop.Step(1 / 30f);
			if (hold != null){
				// The hold is applied after each frame's step, on every frame of the span.
				scene.environment.handleHold(hold.Value);
			}
		}
	}

	public static string state(Scene scene){
		Environment env = scene.environment;
		World world = env.currentWorld;
		string guests = string.Join(" ", env.partyPeople.getTempPeople().Select(p => p.transform.position.x.ToString("0.0")));
		// Only active doors are listed, each as its x position, then ">", then the world it leads
		// to.
		string doors = string.Join(" ", world.GetComponentsInChildren<Doors>().Where(d => d.gameObject.activeSelf).Select(d => d.transform.position.x.ToString("0.0") + ">" + d.worldId));

		// The world index is found by matching the current world's name in worldPrefabs, and is -1
		// if none matches. The ends are the outer hands: the left end's left hand and the right
		// end's right hand.
		return "t=" + Time.time.ToString("0.0") + " world=" + System.Array.FindIndex(env.worldPrefabs, w => w.worldName == world.worldName) + " level=" + world.worldName
			+ " score=" + env.getScore() + " coins=" + env.getCoins() + " people=" + env.getPeopleNumber() + " bend=" + env.getBendFactor().ToString("0.00")
			+ " player=" + env.getPlayer().transform.position.x.ToString("0.0") + " ends=" + env.partyPeople.getDest(true).leftHand.position.x.ToString("0.0") + "/" + env.partyPeople.getDest(false).rightHand.position.x.ToString("0.0")
			+ " guests=[" + guests + "] doors=[" + doors + "] " + (env.isEnded()? "ended" : env.isPlaying()? "playing" : "idle");
	}
}
