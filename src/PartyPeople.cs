/*
 * Holds the chain of joined people, left to right with the player in it, and the guests still
 * walking toward it. add moves a guest into the chain at either end and lays every member out
 * around the player. removePeople and clearPeople take people off the longer side and send them
 * away. handleBend tilts the root and, after start, walks it along x. createPlayer has to run
 * first, since getDest, updateToStick and the bend factor expect the player in the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyPeople : MonoBehaviour {

	public Transform leftSpawnPoint;
	public Transform rightSpawnPoint;
	public float peopleSpacing = 1.2f;

	// Left to right, with the player in it.
	protected List<Person> connectedPeople = new List<Person>();
	protected List<Person> tempPeople = new List<Person>();
	protected Person player;
	/// <summary>
	/// This is only ever raised, so it keeps the largest chain size reached.
	/// </summary>
	protected int maxPeopleNumber;

	protected float moveSpeed;
	protected bool started;
	protected float animFactor;
	protected float maxLean = 30f;

	public void init(GameObject playerPrefab, Environment env, int maskId, float speed){
		moveSpeed = speed;
		createPlayer(env, maskId, playerPrefab);
	}

	public void createPlayer(Environment env, int maskId, GameObject playerPrefab){
		// The old chain and the guests are destroyed before the new player is made.
		for (int i=0;i<connectedPeople.Count;i++){
			Destroy(connectedPeople[i].gameObject);
		}
		for (int i=0;i<tempPeople.Count;i++){
			Destroy(tempPeople[i].gameObject);
		}
		connectedPeople.Clear();
		tempPeople.Clear();

		started = false;
		// Undoes any tilt from a bend or a fall.
		transform.rotation = Quaternion.identity;

		player = Instantiate(playerPrefab).GetComponent<Person>();
		player.maskId = maskId;
		player.mask.setId(maskId);
		player.init(env, 0, false);

		// The player is added to an empty list, so it starts at index 0 and is both ends.
		add(player, false);
	}

	public List<Person> getConnectedPeople(){
		return connectedPeople;
	}

	public int getPeopleNumber(){
		return connectedPeople.Count;
	}

	public int getMaxPeopleNumber(){
		return maxPeopleNumber;
	}

	public Person getPlayer(){
		return player;
	}

	public float getMoveSpeed(){
		return moveSpeed;
	}

	public float getAnimFactor(){
		return animFactor;
	}

	public Person getDest(bool left){
		// true gives the left end and false the right end; an empty list would throw.
		return connectedPeople[left? 0 : connectedPeople.Count-1];
	}

	public void addTempPerson(Person p){
		tempPeople.Add(p);
	}

	public List<Person> getTempPeople(){
		return tempPeople;
	}

	public void add(Person p, bool left){
		p.stick();
		// For the player, which was never a guest, this Remove does nothing.
		tempPeople.Remove(p);
		p.transform.parent = transform;

		connectedPeople.Insert(left? 0 : connectedPeople.Count, p);
		maxPeopleNumber = Mathf.Max(maxPeopleNumber, connectedPeople.Count);

		updateToStick();
	}

	public void updateToStick(){
		int playerIndex = connectedPeople.IndexOf(player);

		for (int i=0;i<connectedPeople.Count;i++){
			// For a chain of A, P, B, C with the player at index 1, the x offsets are -1.2, 0, 1.2
			// and 2.4.
			connectedPeople[i].transform.localPosition = new Vector3((i - playerIndex) * peopleSpacing, 0f, 0f);
		}
	}

	public float getCurrentBendFactor(){
		// (people right of the player - people left of it) / people
		int playerIndex = connectedPeople.IndexOf(player);
		// Four people with the player at index 1 give (4 - 1 - 2) / 4 = 0.25. The player alone
		// gives 0.
		return (connectedPeople.Count - 1 - 2 * playerIndex) / (float)connectedPeople.Count;
	}

	public void start(){
		started = true;
	}

	public void handleBend(float bend){
		// A bend of 1 tilts the chain 30 degrees clockwise about z, and -1 tilts it 30 degrees the
		// other way.
		transform.rotation = Quaternion.Euler(0f, 0f, -bend * maxLean);

		// The chain stands until the first hold, then walks the way it leans.
		if (started){
			// The chain walks toward the side it leans, at moveSpeed times the bend per second.
			transform.position += Vector3.right * bend * moveSpeed * Time.deltaTime;
			animFactor += Time.deltaTime;
		}
	}

	public void removePeople(Vector3 leftPos, Vector3 rightPos, int count, Transform newParent){
		for (int i=0;i<count && connectedPeople.Count>1;i++){
			// The longer side gives up its end person, so the player always stays.
			int playerIndex = connectedPeople.IndexOf(player);
			// A tie goes to the left. For A, B, P, C the player's index is 2 and only 1 person is
			// to its right, so A goes. For P, C, index 0 is less than 1, so C goes.
			bool left = playerIndex >= connectedPeople.Count - 1 - playerIndex;

			Person p = getDest(left);
			connectedPeople.Remove(p);
			p.transform.parent = newParent;
			// The bool overload is used, so the person walks there over about a second and is then
			// destroyed.
			p.setGoTo(p.transform.position, left? leftPos : rightPos, true);
		}

		updateToStick();
	}

	public void clearPeople(Transform newParent, Transform doors, int count){
		// Both sides send their people to the doors' position.
		removePeople(doors.position, doors.position, count, newParent);

		// Guests still on their way stand in the old world and go with it.
		tempPeople.Clear();
	}

	public void changeColor(Color c){
		for (int i=0;i<connectedPeople.Count;i++){
			connectedPeople[i].setColor(c);
		}
		for (int i=0;i<tempPeople.Count;i++){
			tempPeople[i].setColor(c);
		}
	}

	public void handleDied(bool left){
		// The chain tips over to the side that it fell to.
		transform.rotation = Quaternion.Euler(0f, 0f, left? 90f : -90f);

		for (int i=0;i<connectedPeople.Count;i++){
			// Each member dies, and each one's mask falls from its transform.
			connectedPeople[i].die();
		}
	}
}
