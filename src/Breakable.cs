/*
 * Shatters a scenery object. A player's cut within range scores and labels the break, while
 * Collapse breaks it without scoring and restarts its trapped zombies. Both go through Slice,
 * which marks the object broken and plays a sound. Slice also spawns the linked rail point's
 * zombies and tells CameraRail, so a camera waiting on this object can move on. Each child mesh
 * then becomes a physics piece, pushed by an explosion centred one unit below the camera. Start
 * keeps the trapped zombies deactivated until Collapse.
 */
using UnityEngine;

public class Breakable : MonoBehaviour {
	
	public bool broken = false;
	public StrikeLine strikePrefab;
	public PointsText breakTextPrefab;
	public PointsText pointsTextPrefab;
	public Texture damageTexture;
	/// <summary>
	/// Set by the rail point that waits on this object, so Slice can spawn that point's zombies.
	/// </summary>
	protected RailPoint railPoint;
	public Zombie[] trappedZombies;
	/// <summary>
	/// Cleared on the first accepted cut, so Cut succeeds once and later cuts only log.
	/// </summary>
	public bool canSlice = true;
	
	// 自定义数据成员
	public string breakName = "BROKEN";
	public int points = 30;
	/// <summary>
	/// Cuts farther than this from the camera are ignored, and the check compares squared values,
	/// so 11 means 121.
	/// </summary>
	public float maxDist = 11.0f;
	public SoundType soundType = SoundType.Explode;


	// 自定义访问接口
	public void SetRailPoint(RailPoint p) {
		railPoint = p;
	}

	void Start() {
		if(trappedZombies!=null) {
			for(int z=0; z<trappedZombies.Length; z++){
				trappedZombies[z].Deactivate();
			}
		}
	}
	
	
	public void Cut(Vector3 point) {
		
		if(canSlice) {
		
			if((transform.position-CameraRail.GetPosition()).sqrMagnitude > maxDist*maxDist) {
				return;
			}
		
		canSlice = false;
		
		Slice(230);
		if(strikePrefab != null) {
			
			float angle = Random.value * 360.0f;
			for(int i=0; i<2; i++) {
				StrikeLine sl = Instantiate(strikePrefab) as StrikeLine;
				sl.transform.position = point;
				sl.SetRotation(angle + 90*i);
			}
			
		}
		
		
		if(breakTextPrefab!=null) {
			// The combo grows before the points are multiplied by it, as for a zombie's killing
			// cut, so a break at combo 0 scores its points once.
			Combo.AddCombo(1);
			// points is multiplied in place. Since canSlice blocks a second cut, it is scaled only
			// once: 30 points at combo 2 becomes combo 3 and scores 90.
			points*=Combo.GetCombo();
			Score.AddScore(points);
			
			string msg = string.Empty;
			
			// Label offset and scale grow with camera distance. At 8 units the name is scaled
			// 0.062 and raised about 0.133.
			Vector3 dist = transform.position - CameraRail.GetPosition();
			float mag = dist.magnitude;
				
			// An empty breakName shows only the points, and zero or negative points show only the
			// name.
			if(breakName.Length>0) {
				msg = breakName;
			
				if(points>0) {
				
					PointsText text = Instantiate(breakTextPrefab) as PointsText;
					text.transform.position = point + Vector3.up*0.1f * mag / 6;
					text.SetText(msg);
					text.SetScale(0.031f * mag/4);
				
					PointsText text2 = Instantiate(pointsTextPrefab) as PointsText;
					text2.transform.position = point - Vector3.up*0.1f * mag/6;
					text2.SetText(points.ToString());
					text2.SetScale(0.055f * mag/4);
				
				} else {
					
					PointsText text = Instantiate(breakTextPrefab) as PointsText;
					text.transform.position = point;
					text.SetText(msg);
					text.SetScale(0.031f * mag/4);
					
				}
			} else {
				
				if(points>0) {
					
					PointsText text2 = Instantiate(pointsTextPrefab) as PointsText;
					text2.transform.position = point;
					text2.SetText(points.ToString());
					text2.SetScale(0.055f * mag/4);
					
				}
			}
			
		}
		
		} else {
			Debug.Log("Cannot slice End ");
		}
	}
	
	public void Collapse() {
		if(trappedZombies!=null) {
			for(int z=0; z<trappedZombies.Length; z++){
				trappedZombies[z].Restart();
			}
		}
		
		// Collapse pushes pieces far more gently than a player's cut: 40 against 230.
		Slice(40f);
	}
	
	public void Slice(float force) {
		broken = true;
		
		Sound.PlaySound(soundType, 0.4f);
		
		if(railPoint!=null) railPoint.SpawnZombies();
		
		CameraRail.BreakableBroken(this);
		
		if(collider!=null) {
			Destroy(collider);	
		}
		
		for(int i=0; i<transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			
			// Each child's x scale is varied randomly between 0.99 and 1.01 of its own value.
			child.localScale = new Vector3(child.localScale.x * (0.99f + Random.value*0.02f), child.localScale.y, child.localScale.z);
			
			MeshFilter mf = child.GetComponent(typeof(MeshFilter)) as MeshFilter;
			if(mf!=null) {
				
				Mesh mesh = mf.mesh;
				
				MeshCollider mc = child.gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
				
				if(damageTexture != null && child.renderer != null) child.renderer.material.mainTexture = damageTexture;
				
				if(mc != null) {
					
					mc.sharedMesh = mesh;
					
					Rigidbody rb = child.gameObject.AddComponent(typeof(Rigidbody)) as Rigidbody;
					// Pieces beyond 15 units from the explosion centre get no push.
					rb.AddExplosionForce(force, CameraRail.GetPosition() - Vector3.up, 15.0f);
					
				}
				
			}
			
		}
		
	}
	
}
