/*
 * Serializes a board column (number, checkers and unlocked flag) to JSON, writing each checker
 * through its own toJson, and reads the number and flag back from JSON.
 */
using UnityEngine;
using System.Collections.Generic;

public class Column : MonoBehaviour {

	public int columnNo;
	public List<Checker> columnCheckers;
	public bool unlocked;

	public Column() {
	}

	public JSONObject toJson() {
		JSONObject jsonObject = new JSONObject (JSONObject.Type.OBJECT);
		jsonObject.AddField ("columnNo", columnNo);

		JSONObject checkers = new JSONObject (JSONObject.Type.OBJECT);
		for (int i = 0; i < columnCheckers.Count; i++) {
			checkers.Add (columnCheckers [i].toJson ());
		}
		jsonObject.AddField ("columnCheckers", checkers);

		jsonObject.AddField ("unlocked", unlocked);
		return jsonObject;
	}

	public void fromJson(JSONObject _json) {
		columnNo = _json.GetField ("columnNo").i;

		unlocked = _json.GetField ("unlocked").b;

		for(int i = 0; i < _json.GetField("columnCheckers").list.Count; i++) {
		}
	}
}
