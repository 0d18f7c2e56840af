/*
 * Holds the zombies placed at one rail stop. They are deactivated in Start and restarted by
 * SpawnZombies, which acts only on its first call. Awake registers the point with its awaited
 * breakable, whose Slice later calls SpawnZombies.
 */
using UnityEngine;

public class RailPoint : MonoBehaviour {
	
	public Breakable waitForBreakable;
	public Breakable breakBreakable;
	public Zombie[] zombies;
	protected bool hasSpawnedZombies = false;
	
	// 自定义数据成员
	public float time = 1.0f;
	public float delay = 1.0f;
	
	
	void Awake() {
		if(waitForBreakable != null) {
			waitForBreakable.SetRailPoint(this);
		}
	}
	
	void Start() {
		if(zombies!=null) {
			for(int z=0; z<zombies.Length; z++){
				if(zombies[z] != null) {
					zombies[z].Deactivate();
				}
			}
		}
	}
	
	public void SpawnZombies() {
		if(!hasSpawnedZombies) {
			hasSpawnedZombies = true;
			if(zombies!=null) {
				for(int z=0; z<zombies.Length; z++){
					if(zombies[z] != null) {
						zombies[z].Restart();
					}
				}
			}
		}
	}
}
