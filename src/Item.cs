/*
 * Holds an item's uid, id and condition; uid and id start at -1.
 */
using UnityEngine;
[System.Serializable]
public class Item {
	
	public int uid;
	public int id;
	public float condition;
	
	public Item() {
		uid = -1;
		id = -1;
	}
}
