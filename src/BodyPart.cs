/*
 * Tracks a limb's hit points and swaps damage textures as cuts land; on the last cut it detaches
 * the limb. Its hidden child pieces become free physics bodies, blood effects spawn, the part
 * hides itself, each dependant breaks in turn, and the owning zombie is told. Awake gathers the
 * children before any Break can use them. RegisterZombie must run before a break, because Break
 * calls the stored zombie.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyPart : MonoBehaviour {
	
	public int health = 1;
	public StrikeLine bloodLinePrefab;
	/// <summary>
	/// Break also breaks these, each at its own position, and the cut flag stops a chain from
	/// breaking any part twice.
	/// </summary>
	public BodyPart[] dependants;
	protected List<Transform> parts;
	protected Zombie zombie;
	protected bool cut;
	public bool damageStages;
	public Texture damageStage1;
	public Texture damageStage2;
	/// <summary>
	/// Seconds until another Cut takes effect. Update counts it down past zero, and each accepted
	/// Cut resets it to 0.2.
	/// </summary>
	protected float cutCoolDown = 0.0f;
	
	public bool IsCut() {
		return cut;
	}
	
	void Awake() {
		parts = new List<Transform>();
		for(int i= 0; i < transform.childCount; i++) {
			parts.Add(transform.GetChild(i));
			// Children stay hidden until Break turns them into loose pieces.
			transform.GetChild(i).gameObject.active = false;
		}
	}
	
	public void Restart() {
		for(int i= 0; i < transform.childCount; i++) {
			transform.GetChild(i).gameObject.active = false;
		}
		gameObject.active = true;
	}
	
	public void Deactivate() {
		gameObject.SetActiveRecursively(false);
	}
	
	public void RegisterZombie(Zombie zombie) {
		this.zombie = zombie;
	}

	public void Damage() {
		health--;
		
		if(health<=0) {
			Break(transform.position);
		}
	}
	
	protected void SprayBlood(Vector3 point) {
		if(bloodLinePrefab != null) {
			float angle = Random.value * 360.0f;
			int numParts = Random.Range(7, 12);
			for(int j=0; j<numParts; j++) {
				StrikeLine bl = Instantiate(bloodLinePrefab) as StrikeLine;
				bl.transform.position = point;
				// 360/numParts is integer division, so with 7 lines the step is 51 degrees and the
				// last line sits at 306.
				bl.SetRotation(angle + (360/numParts)*j);
			}
		}
	}
	
	protected void Break(Vector3 point) {
		
		// Only the first call does anything, so a dependant reached twice or a later Damage call
		// leaves the part alone.
		if(!cut) {
			
			health = 0;
			cut = true;
			transform.parent = null;
			
			for(int i=0; i<parts.Count; i++) {
				parts[i].gameObject.AddComponent(typeof(Rigidbody));
				parts[i].gameObject.layer = LayerMask.NameToLayer("Ground");
				parts[i].gameObject.active = true;
				parts[i].transform.parent = null;
			}
			
			SprayBlood(point);
			
			SliceManager.EmitBlood(point, 24);
			SliceManager.EmitFlesh(point, 8);
			
			gameObject.layer = LayerMask.NameToLayer("Ground");
			gameObject.active = false;
			
			if(dependants!=null){
				for(int d=0; d<dependants.Length; d++){
					dependants[d].Break(dependants[d].transform.position);
				}
			}
			
			zombie.RemovePart(this);
		}
	}

	public void Cut(Vector3 point) {
		// A part already at zero health skips the cooldown check.
		if(cutCoolDown <= 0.0f || health <= 0) {
			cutCoolDown = 0.2f;
			// Example with damage stages and health 3: the first cut leaves 2 and shows stage 1,
			// the second leaves 1 and shows stage 2, and the third breaks the part.
			if(health>1) {
				Sound.PlaySound(SoundType.Blood, 0.3f);
				SprayBlood(point);
				health--;
				if(damageStages) {
					if(health == 1) {
						renderer.material.mainTexture = damageStage2;
						for(int i=0; i<parts.Count; i++) {
							parts[i].renderer.material.mainTexture = damageStage2;
						}
					} else if(health == 2) {
						renderer.material.mainTexture = damageStage1;
						for(int i=0; i<parts.Count; i++) {
							parts[i].renderer.material.mainTexture = damageStage1;
						}
					}
				}
			} else {
				Sound.PlaySound(SoundType.Cut, 0.3f);
				Combo.AddCombo(1);
				Break(point);
			}
		}
	}
	
	void Update() {
		cutCoolDown -= Time.deltaTime;
	}
	
}
