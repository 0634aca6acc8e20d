/*
 * Base class for the components that drive a Player; at Start, init caches the Player found on the
 * same object.
 */
using UnityEngine;

public abstract class Controller : MonoBehaviour {

	public Player player;
	public bool flag;

	void Start() {
		init();
	}

	public virtual void init() {
		player = GetComponent<Player>();
	}
}
