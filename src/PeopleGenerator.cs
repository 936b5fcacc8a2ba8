/*
 * Makes guests: a special one is picked at random from specialPrefabs, any other by world index
 * modulo the prefab count (world 4 of 3 prefabs gives prefab 1), and each is tinted with the
 * colour last passed to changeColor.
 */
using UnityEngine;

public class PeopleGenerator : MonoBehaviour {

	public Person[] peoplePrefabs;
	public Person[] specialPrefabs;

	protected Color currentColor;

	public Person getNextPerson(int worldIndex, bool special){
		Person prefab = special? specialPrefabs[Random.Range(0, specialPrefabs.Length)] : peoplePrefabs[worldIndex % peoplePrefabs.Length];

		Person pers = Instantiate(prefab);
		pers.setColor(currentColor);
		return pers;
	}

	public void changeColor(Color c){
		currentColor = c;
	}
}
