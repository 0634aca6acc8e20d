using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a list of checkers; it has no behavior of its own.
/// </summary>
public class Checkers : MonoBehaviour
{
    public List<Checker> checkers;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
