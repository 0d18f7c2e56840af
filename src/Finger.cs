/*
 * A plain per-touch record: a Touch, a moved flag and a list of colliders.
 */
using UnityEngine;
using System.Collections.Generic;

public class Finger {
	
	public Touch touch;
	public bool moved = false;
	public List<Collider> colliders = new List<Collider>();
	
}
