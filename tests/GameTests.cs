/*
 * Drives a party-balancing game through xUnit facts that build a scene, advance it with
 * Program.play and inspect Environment state afterwards. Each test's constructor calls start,
 * which seeds Random, captures Console output and builds a scene for a mask and world. The helpers
 * then steer the bend by holding LEFT or RIGHT one 1/30 s frame at a time, catch waiting guests by
 * steering toward them, and reach private Environment members through reflection. Logged lines
 * such as "step" and "mask drop" are counted from the captured text. Every helper reads scene, env
 * and party, so start must have run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene and clock are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	protected Scene scene;
	protected Environment env;
	protected PartyPeople party;
	/// <summary>
	/// Holds all Console text written since the last start, so counts are cumulative within a test
	/// and checks compare before and after values.
	/// </summary>
	protected System.IO.StringWriter output;

	public GameTests(){
		start(0, 0);
	}

	protected void start(int maskId, int worldId){
		// The fixed seed makes guest spawns, abilities and removal counts repeat from run to run,
		// which the exact-value assertions depend on.
		Random.InitState(3);
		output = new System.IO.StringWriter();
		// SetOut replaces the process-wide writer, so a second start inside a test discards all
		// earlier output.
		System.Console.SetOut(output);
		scene = Scene.build(maskId, worldId);
		env = scene.environment;
		party = env.partyPeople;
		// This warm-up makes every test begin at t=0.1. For example, "wait 0.5" then reports
		// t=0.6.
		play(0.1f);
	}

	protected void play(float seconds, Direction? hold = null){
		Program.play(scene, seconds, hold);
	}

	protected int count(string line){
		// Only whole trimmed lines match, so a longer line that merely contains the text is not
		// counted.
		return output.ToString().Split('\n').Count(l => l.Trim() == line);
	}

	protected object call(string method, params object[] args){
		// Invoke writes out and ref results back into args, which is how the factors array holds
		// two values after getMinMaxFactor. An unknown name makes GetMethod return null, and the
		// Invoke call then throws.
		return typeof(Environment).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(env, args);
	}

	protected FieldInfo field(string name){
		return typeof(Environment).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	// Holds a side in each frame so that the lean heads for the wanted one, until done.
	protected void steer(System.Func<float> wantedBend, System.Func<bool> done){
		// This is at most 1800 frames, or 60 s of game time. The assertion afterwards fails the
		// test if the goal was not reached by then.
		for (int i=0;i<1800 && !done();i++){
			float want = Mathf.Clamp(wantedBend(), -0.5f, 0.5f);
			float bend = env.getBendFactor();
			// A 0.05 dead band stops the steering from flapping. With want 0.2, a bend of 0.3
			// exceeds 0.25, so LEFT is held to lower the bend; a bend of 0.22 holds nothing.
			play(1 / 30f, bend > want + 0.05f? Direction.LEFT : bend < want - 0.05f? Direction.RIGHT : (Direction?)null);
		}
		Assert.True(done());
	}

	protected void steady(float seconds){
		// Subtracting 0.001 keeps float rounding in the summed frame times from adding one extra
		// frame.
		float end = Time.time + seconds - 0.001f;
		steer(() => 0f, () => Time.time >= end);
	}

	protected float endX(bool left){
		// The left end is measured at the left hand of the left destination and the right end at
		// the right hand of the right one.
		return left? party.getDest(true).leftHand.position.x : party.getDest(false).rightHand.position.x;
	}

	protected Person waiting(bool left){
		return party.getTempPeople().FirstOrDefault(p => p.isLeft() == left);
	}

	// Walks that end of the chain into the guest that waits there.
	protected Person catchGuest(bool left){
		int score = env.getScore();
		Person guest = null;
		// The guest is remembered once seen, because it stops being a temp person when it joins
		// and waiting then returns null. The wanted bend is 0.3 per unit of gap: a guest 2 units
		// left of the end gives -0.6, which is clamped to -0.5. The loop ends when the score
		// rises.
		steer(() => (guest = waiting(left) ?? guest) == null? 0f : (guest.transform.position.x - endX(left)) * 0.3f, () => env.getScore() > score);
		return guest;
	}

	protected Doors[] reachDoors(){
		for (int i=0;env.getScore()<10 || party.getTempPeople().Count>0;i++){
			// A guest waiting on the left is taken first. Otherwise the left side is chosen on
			// even passes only when nobody waits on the right. For example, i=1 with no guests
			// waiting on either side picks the right.
			catchGuest(waiting(true) != null || (i % 2 == 0 && waiting(false) == null));
		}
		// This pause gives the doors time to appear after the last catch.
		steady(2.2f);
		return env.currentWorld.GetComponentsInChildren<Doors>();
	}

	[Fact]
	public void guestsArriveFromBothSidesAndWaitBesideTheEnds(){
		play(0.8f);
		Assert.Empty(party.getTempPeople());
		play(0.2f);
		float spawn = party.leftSpawnPoint.position.x;
		play(1.1f);
		Assert.NotNull(waiting(false));
		// The share is the waiting guest's position as a fraction of the way from the left end to
		// the spawn point, measured 2.1 s into the round.
		float share = (waiting(true).transform.position.x - endX(true)) / (spawn - endX(true));
		Assert.InRange(share, 0.3f, 0.53f);
	}

	[Fact]
	public void catchingAGuestJoinsItToThatEnd(){
		Person guest = catchGuest(true);
		Assert.Same(guest, party.getDest(true));
		// The expected values are score 1, coins 1 and two people: the player plus the caught
		// guest.
		Assert.Equal(new[]{ 1, 1, 2 }, new[]{ env.getScore(), env.getCoins(), env.getPeopleNumber() });
		Assert.Equal(new List<int>{ guest.maskId }, env.getMasksIds());
		// The next left guest must not appear within 1.5 s but must appear by 2.1 s.
		steady(1.5f);
		Assert.Null(waiting(true));
		steady(0.6f);
		Assert.NotNull(waiting(true));

		catchGuest(false);
		catchGuest(true);
		steer(() => 0f, () => party.getTempPeople().Count == 2);
		Person fifth = party.getTempPeople()[1];
		Assert.Equal(PersonSpecialAbility.FASTER, fifth.specialAbility);
		catchGuest(fifth.isLeft());
		steady(1.1f);
		Assert.NotNull(waiting(fifth.isLeft()));
	}

	[Fact]
	public void holdingTiltsWalksAndAFullTiltEndsTheRound(){
		play(0.1f, Direction.LEFT);
		// 0.1 s of holding gives a bend of -0.2, a rate of 2 per second.
		Assert.Equal(-0.2f, env.getBendFactor(), 3);
		int steps = count("step");
		play(2f);
		int slow = count("step") - steps;
		Assert.Equal(-2f, env.getPlayer().transform.position.x, 0.1);
		play(0.4f, Direction.RIGHT);
		steps = count("step");
		play(1f);
		// Per second, steps come faster at the faster walk.
		Assert.True((count("step") - steps) * 2 > slow);

		play(1f, Direction.LEFT);
		Assert.True(env.isEnded());
		// A full tilt leaves the party rotated 90 degrees and the player dead.
		Assert.Equal(90f, party.transform.rotation.eulerAngles.z, 2);
		Assert.False(env.getPlayer().isAlive());
		play(1f);
		Assert.Equal(1, count("mask drop"));
	}

	[Fact]
	public void continueStartsANewPlayerAloneAfterAFall(){
		catchGuest(true);
		Person old = env.getPlayer();
		play(1f, Direction.LEFT);
		Program.command(scene, "continue");
		Assert.True(env.isPlaying());
		Assert.NotSame(old, env.getPlayer());
		Assert.Equal(0f, env.getBendFactor());
		Assert.Empty(party.getTempPeople());
		Assert.False(scene.followCamera.isShaking());
		// The stage strength counts the two people at death.
		Assert.Equal(Mathf.Pow(3f, 0.8f), (float)call("getCurrentStageStrength"), 4);
		play(0.1f);
		Assert.Same(env.getPlayer(), party.GetComponentsInChildren<Person>().Single());
	}

	[Fact]
	public void removePeopleTakesThreeToFiveOffTheLongerEnds(){
		for (int i=0;i<6;i++){
			catchGuest(i % 2 == 0);
		}
		Person[] before = party.getConnectedPeople().ToArray();
		Person guest = party.getTempPeople().First();
		Program.command(scene, "remove");
		Person[] removed = before.Except(party.getConnectedPeople()).ToArray();
		Assert.InRange(removed.Length, 3, 5);
		int playerIndex = party.getConnectedPeople().IndexOf(env.getPlayer());
		// The player sits at the middle of the chain. With 4 people, index 1 or 2 gives 1 or -1,
		// so the value stays within -1 to 1.
		Assert.InRange(party.getPeopleNumber() - 1 - 2 * playerIndex, -1, 1);
		float dist = Mathf.Abs(guest.transform.position.x - endX(guest.isLeft()));
		steady(1.1f);
		Assert.True(Mathf.Abs(guest.transform.position.x - endX(guest.isLeft())) < dist);
		Assert.Empty(env.currentWorld.bottomPart.transform.GetComponentsInChildren<Person>().Intersect(removed));
		// With this seed, a Random.value here would be 1.
		Random.InitState(1077281552);
		Assert.InRange((int)call("getCurrentMaxRemove"), 3, 5);
	}

	[Fact]
	public void targetSpotBendSpeedAndStageStrengthRules(){
		object[] factors = new object[2];
		call("getMinMaxFactor", factors);
		// Values are rounded to 4 places so float error does not fail the equality check.
		Assert.Equal(new[]{ 0.31f, 0.52f }, factors.Cast<float>().Select(f => (float)System.Math.Round(f, 4)));

		// Each pair gives the base bend speed before a stick and the expected speed after it. The
		// gain shrinks as the speed grows: +0.1, then +0.05, then +0.01.
		foreach (float[] step in new[]{ new[]{ 2f, 2.1f }, new[]{ 3f, 3.05f }, new[]{ 4f, 4.01f } }){
			field("baseBendSpeed").SetValue(env, step[0]);
			Person p = Object.Instantiate(env.peopleGenerator.peoplePrefabs[0]);
			p.init(env, 0, true);
			env.handleSticked(p, true);
			Assert.Equal(step[1], (float)field("baseBendSpeed").GetValue(env), 4);
		}
		// After three sticks there are four people, the player included.
		Assert.Equal(Mathf.Pow(4f, 0.8f), (float)call("getCurrentStageStrength"), 4);

		for (int i=0;i<40;i++){
			party.add(Object.Instantiate(env.peopleGenerator.peoplePrefabs[0]), false);
		}
		call("getMinMaxFactor", factors);
		// With 40 more people the factors reach 0.7 and 0.9 exactly, so no rounding is applied
		// here.
		Assert.Equal(new[]{ 0.7f, 0.9f }, factors.Cast<float>());
	}

	[Fact]
	public void backSpritesAndGroundAreTintedByDepth(){
		PackedSprite back = env.currentWorld.GetComponentsInChildren<PackedSprite>().Single(s => s.transform.position.z == 10f);
		Assert.Equal(Color.Lerp(Color.black, env.getCurrentColor(), 0.5f), back.color);

		foreach (float x in new[]{ 40f, -40f }){
			// Moving the camera far to each side makes the ground cover both spawn points.
			scene.followCamera.transform.position = new Vector3(x, 5f, -30f);
			play(1 / 30f);
			GroundObject[] grounds = env.currentWorld.GetComponentsInChildren<GroundObject>();
			Assert.True(grounds.Min(g => g.transform.position.x) <= party.leftSpawnPoint.position.x);
			Assert.True(grounds.Max(g => g.end.position.x) >= party.rightSpawnPoint.position.x);
			// Only the green channel is compared; ground is tinted one third of the way from
			// black.
			Assert.All(grounds, g => Assert.Equal(Color.Lerp(Color.black, env.getCurrentColor(), 1f / 3f).g, g.currentRenderers[0].material.color.g, 4));
		}
	}

	[Fact]
	public void doorsComeToBothEndsAtTenAndLeadToTwoWorlds(){
		Doors[] doors = reachDoors();
		Assert.Equal(2, doors.Length);
		Assert.Equal(new[]{ 1, 2 }, doors.Select(d => d.worldId).OrderBy(id => id));
		Assert.True(doors.Min(d => d.transform.position.x) < endX(true) && doors.Max(d => d.transform.position.x) > endX(false));
		Assert.Empty(party.getTempPeople());
	}

	[Fact]
	public void aDoorSpawnsWhenTheRandomValueIsOne(){
		// With this seed, a Random.value for the pick would be 1.
		Random.InitState(29210659);
		call("spawnNewDoors", true);
		Assert.Single(env.currentWorld.GetComponentsInChildren<Doors>());
	}

	[Fact]
	public void walkingIntoADoorSwitchesTheWorld(){
		Doors door = reachDoors().OrderBy(d => d.transform.position.x).First();
		int people = env.getPeopleNumber();
		string oldName = env.currentWorld.worldName;
		// The left end is steered toward the leftmost door until the world name changes.
		steer(() => (door.transform.position.x - endX(true)) * 0.3f, () => env.currentWorld.worldName != oldName);
		float playerX = env.getPlayer().transform.position.x;
		Assert.Equal(env.getWorld(door.worldId).worldName, env.currentWorld.worldName);
		Assert.Equal(playerX, env.currentWorld.transform.position.x, 0.1);
		// The switch keeps people minus the truncated 40%. For example, 11 people become 11 - 4 =
		// 7.
		Assert.Equal(people - (int)(people * 0.4f), env.getPeopleNumber());
		Assert.Contains("Level: " + env.currentWorld.worldName, output.ToString());
		steady(2.1f);
		// After 2.1 s the old world is gone and only the new one remains under the parent.
		Assert.Same(env.currentWorld, env.currentWorld.transform.parent.GetComponentsInChildren<World>().Single());
		Assert.Equal(env.levelColors[1].b, env.getCurrentColor().b, 4);
		Assert.Equal(2, party.getTempPeople().Count);
	}

	[Fact]
	public void aDoorTouchedBeforeSwitchingIsAllowedDoesNothing(){
		// The door is made directly and placed on the player at once, before switching is allowed.
		Doors door = Object.Instantiate(env.doorsPrefab).GetComponent<Doors>();
		door.init(env, true, 1, Color.white);
		door.transform.position = env.getPlayer().transform.position;
		play(0.1f);
		Assert.Equal("Garden", env.currentWorld.worldName);
	}

	[Fact]
	public void theMaskChoosesTheWorldSpeedAndPowers(){
		Assert.Contains("Level: Garden", output.ToString());
		play(0.9f);
		// One second in, the colour has reached about half of the level colour.
		Assert.InRange(env.getCurrentColor().r / env.levelColors[0].r, 0.45f, 0.55f);
		play(1.1f);
		Assert.Equal(env.levelColors[0], env.getCurrentColor());

		start(1, 0);
		Assert.Equal("Ballroom", env.currentWorld.worldName);
		Assert.Equal(7f, party.getMoveSpeed());
		// Mask 1 sets currentPow to 0.7 and switchRemoveFactor to 0.5.
		Assert.Equal(new[]{ 0.7f, 0.5f }, new[]{ (float)field("currentPow").GetValue(env), (float)field("switchRemoveFactor").GetValue(env) });
		start(1, 2);
		Assert.Equal("Rooftop", env.currentWorld.worldName);
	}

	[Fact]
	public void theCameraFollowsPullsBackShakesTurnsAndTilts(){
		FollowCamera follow = scene.followCamera;
		Assert.Equal(60f, follow.cam.fieldOfView, 3);
		catchGuest(true);
		steady(1.1f);
		Assert.Equal(-13f, follow.transform.position.z, 3);
		Assert.InRange(follow.transform.position.x - env.getPlayer().transform.position.x, -0.3f, 0.3f);
		// This is the visible half-width at distance 13 with a 60 degree vertical field of view
		// and a 16:9 view: 13 · tan 30° · 16/9 ≈ 13.34. The left spawn point sits 2 units beyond
		// that edge.
		float halfWidth = 13f * (float)System.Math.Tan(System.Math.PI / 6) * 16f / 9f;
		Assert.Equal(follow.transform.position.x - halfWidth - 2f, party.leftSpawnPoint.position.x, 2);

		Program.command(scene, "shake");
		steady(0.3f);
		Assert.NotEqual(Vector3.zero, follow.innerTransform.localPosition);

		Program.command(scene, "upside");
		steady(0.4f);
		Assert.Equal(0f, follow.transform.rotation.eulerAngles.z);
		steady(1.2f);
		Assert.Equal(180f, follow.transform.rotation.eulerAngles.z, 2);
		// Upside-down mode lowers the camera by 4.65 from its height of 5.
		Assert.Equal(5f - 4.65f, follow.transform.position.y, 3);
		Program.command(scene, "normal");
		steady(1.1f);
		Assert.False(follow.isBended());
		Assert.Equal(5f, follow.transform.position.y, 3);

		Program.command(scene, "bend");
		steady(1.1f);
		float angle = follow.getBendAngle();
		Assert.InRange(Mathf.Abs(angle), 15f, 35f);
		float bend = env.getBendFactor();
		play(1 / 30f);
		// The camera's bend angle adds angle/35 to the bend per second. For example, an angle of
		// 35 adds 1/30 in one frame.
		Assert.Equal(bend + angle / 35f / 30f, env.getBendFactor(), 4);
	}

	[Fact]
	public void masksSelectUnlockScaleAndFall(){
		Mask[] masks = scene.engine.masks;
		Assert.Equal(0, env.getPlayer().mask.maskId);
		masks[2].setLocked(false);
		Assert.Equal(MaskState.UNLOCKED, masks[2].maskType);
		masks[0].setSelected(false);
		masks[2].setSelected(true);
		Assert.Same(masks[2], scene.engine.getCurrentMaskPrefab());

		Mask worn = env.getPlayer().mask;
		worn.scaleUp(2f);
		play(0.2f);
		// Part way through, the scale is between its start and its target of 2; it reaches 2 by
		// 0.4 s.
		Assert.InRange(worn.transform.localScale.x, 1.1f, 1.9f);
		play(0.2f);
		Assert.Equal(2f, worn.transform.localScale.x);
		worn.hide();
		play(0.4f);
		Assert.Equal(Vector3.zero, worn.transform.localScale);

		worn.fallDown(env.getPlayer().transform);
		// Falling thins the collider's depth to 0.1.
		Assert.Equal(0.1f, worn.GetComponent<BoxCollider>().size.z);
		Assert.Equal(0, count("mask drop"));
		play(1f);
		Assert.Equal(1, count("mask drop"));
		Assert.InRange(worn.transform.position.y, 0f, 0.5f);
	}

	[Fact]
	public void aFallLogsTheRoundsSummary(){
		Person guest = catchGuest(true);
		play(1f, Direction.LEFT);
		// The summary reports score, coins, elapsed time, the most people held and the caught mask
		// ids.
		Assert.Matches("Score: 1, coins: 1, time: [0-9.]+ s, most people: 2, masks: " + guest.maskId, output.ToString());
	}

	[Fact]
	public void unknownOrIncompleteCommandsPrintTheList(){
		Assert.Equal(Program.commands, Program.command(scene, "jump"));
		// "left" on its own is incomplete, so it returns the command list just as an unknown word
		// does.
		Assert.Equal(Program.commands, Program.command(scene, "left"));
		Assert.StartsWith("t=0.6 world=0 level=Garden score=0", Program.command(scene, "wait 0.5"));
	}
}
