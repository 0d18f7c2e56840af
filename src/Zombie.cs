/*
 * A zombie that, on Start, raycasts down to find its resting height, registers with CameraRail and
 * gathers its child BodyParts. Each frame it either falls and bounces until it reaches that
 * height, or walks toward the camera and, once close, attacks and lowers the combo at intervals.
 * As BodyParts are lost, RemovePart switches it to hopping or crawling, and losing the torso or
 * every part triggers Death, which scores it and deactivates it. Deactivate and Restart let the
 * same object be reused, with Restart resetting the parts it collected earlier.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zombie : MonoBehaviour 
{
	public string zombieName = "FRED";
	public float x;
	public float z;
	public float y = 3;
	public float groundY = 1.73f;
	
	private int points = 50;

	public PointsText breakTextPrefab;
	public PointsText pointsTextPrefab;
	
	protected int partsCount;
	private List<BodyPart> parts;

	public BodyPart torso;
	public BodyPart leftLeg;
	public BodyPart rightLeg;

	protected float attackCounter = 0.6f;
	public bool isCrawling;
	public Projector shadowProjector;
	public Animation zombieAnimation;

	private LayerMask groundLayer;

	private bool attacking = false;
	protected float xI;
	protected float zI;
	protected float yI;

	private void Start()
	{
		int layer = LayerMask.NameToLayer ("Ground");
		// Turns the layer index into a bitmask so the raycast tests only Ground colliders.
		groundLayer = 1 << layer;
		y = transform.position.y;
		Ray ray = new Ray(transform.position, Vector3.down);
		RaycastHit[] hits = Physics.RaycastAll(ray, 11, groundLayer);
		if (hits.Length > 0) {
			// groundY is where the origin rests, 1.86 above the hit; with no hit within 11 units
			// the inspector value is kept.
			groundY = hits[0].point.y + 1.86f;
		}

		// set animation
		zombieAnimation ["HopRight"].speed = 0.7f;
		zombieAnimation ["HopLeft"].speed = 0.7f;
		zombieAnimation ["Crawl"].speed = 0.7f;
		zombieAnimation ["HopRightAttack"].speed = 0.8f;
		zombieAnimation ["HopLeftAttack"].speed = 0.8f;
		zombieAnimation ["CrawlAttack"].speed = 0.8f;

		zombieAnimation.Play ("Walk");
		zombieAnimation ["Walk"].speed = 0.9f + Random.value * 0.2f;

		CameraRail.AddZombie(this);

		x = transform.position.x;
		z = transform.position.z;

		// Restart may already have collected the parts before Start runs.
		if (parts == null) {
			CollectParts();
		}
	}

	protected void CollectParts()
	{
		parts = new List<BodyPart>();
		BodyPart[] ps = transform.GetComponentsInChildren<BodyPart>(true);
		foreach (BodyPart part in ps) {
			part.RegisterZombie(this);
			parts.Add(part);
			part.Restart();	
			// partsCount keeps the original part total and is never decreased, so RemovePart can
			// tell how many have been lost.
			partsCount++;
		}
	}
	
	public void Deactivate()
	{
		CameraRail.RemoveZombie(this);
		gameObject.SetActiveRecursively(false);
	}
	
	public void Restart()
	{
		CameraRail.AddZombie(this);
		gameObject.SetActiveRecursively(true);
		
		if (parts == null) {
			CollectParts();
		}
		else {
			// reset parts
			for (int i = 0; i < parts.Count; i++) {
				parts[i].Restart();
			}
		}
	}

	public void RemovePart(BodyPart part)
	{
		parts.Remove(part);

		// With partsCount 6, the torso is damaged on the third loss, when Count is 3 and 3 < 4.
		if (part.health <= 0) {
			if (parts.Count <= 0 || part == torso) {
				Death();
			}
			else if (parts.Count < partsCount - 2) {
				torso.Damage();
			}

			// One lost leg makes it hop on the remaining leg; losing both makes it crawl, which
			// hides the shadow. The attack variant keeps an ongoing attack going.
			if (part == leftLeg) {
				if (!rightLeg.IsCut()) {
					if (attacking) {
						zombieAnimation.CrossFade("HopRightAttack", 0.2f);
					}
					else {
						zombieAnimation.CrossFade("HopRight", 0.2f);
					}
				}
				else {
					if (attacking) {
						zombieAnimation.CrossFade("CrawlAttack", 0.2f);
					}
					else {
						zombieAnimation.CrossFade("Crawl", 0.4f);
					}
					shadowProjector.gameObject.active = false;
					isCrawling = true;
				}
			}
			else if (part == rightLeg) {
				if (!leftLeg.IsCut()) {
					if (attacking) {
						zombieAnimation.CrossFade("HopLeftAttack", 0.2f);
					}
					else {
						zombieAnimation.CrossFade("HopLeft", 0.2f);
					}
				}
				else {
					if (attacking) {
						zombieAnimation.CrossFade("CrawlAttack", 0.2f);
					}
					else {
						zombieAnimation.CrossFade("Crawl", 0.4f);
					}
					shadowProjector.gameObject.active = false;
					isCrawling = true;
				}
			}
		}
	}

	protected void ShowScore()
	{
		// A local keeps the zombie's own points unmultiplied for its next death after a restart.
		int points = this.points * Combo.GetCombo();
		Score.AddScore(points);

		Vector3 pos = transform.position;
		
		if (breakTextPrefab != null) {
			string text = string.Empty;
			
			Vector3 dist = transform.position - CameraRail.GetPosition();
			// Distance to the camera scales the text and its offset so it reads the same at any
			// range; at 20 units the name scale is 0.155 and it sits 0.4 above.
			float magnitude = dist.magnitude;
			
			if (zombieName.Length > 0) {
				text = zombieName;
				
				// A name and positive points stack the name above and the points below; otherwise
				// only the single label is shown, centred.
				if (points > 0) {
					PointsText breakText = Instantiate(breakTextPrefab) as PointsText;
					breakText.transform.position = pos + Vector3.up * 0.1f * magnitude / 5f;
					breakText.SetText (text);
					breakText.SetScale(0.031f * magnitude / 4f);
					
					PointsText pointsText = Instantiate(pointsTextPrefab) as PointsText;
					pointsText.transform.position = pos - Vector3.up * 0.1f * magnitude / 5f;
					pointsText.SetText (points.ToString());
					pointsText.SetScale(0.055f * magnitude / 4f);
				}
				else {
					PointsText breakText = Instantiate(breakTextPrefab) as PointsText;
					breakText.transform.position = pos;
					breakText.SetText (text);
					breakText.SetScale(0.031f * magnitude / 4f);
				}
			}
			else if (points > 0) { 
				PointsText pointsText = Instantiate(pointsTextPrefab) as PointsText;
				pointsText.transform.position = pos;
				pointsText.SetText (points.ToString());
				pointsText.SetScale(0.055f * magnitude / 4f);
			}
		}
	}

	public void Death()
	{
		// sound
		Sound.PlaySound(SoundType.Dismember, 0.5f);
		SliceManager.ProjectBlood(transform.position, 2);
		ShowScore();
		CameraRail.RemoveZombie(this);
		gameObject.SetActiveRecursively(false);
	}

	private void Update() 
	{
		float dt = Time.deltaTime;
		// get camera position
		Vector3 camPos = CameraRail.GetPosition();
		
		// While above ground it falls under gravity 12 with damping; landing faster than 0.5
		// bounces back at 70%, so -2 becomes 1.4. Horizontal motion pauses until it lands.
		if (y > groundY) {
			yI -= 12f * dt;
			yI *= (1f - dt * 2f);
			y += yI * dt;
			
			if (y <= groundY) {
				y = groundY;
				if (yI < -0.5f) {
					yI *= -0.7f; 
				}
				else {
					yI = 0;
				}
			}
		}
		else {
			// movement to camera
			float dx = camPos.x - x;
			float dz = camPos.z - z;
			float dist = Mathf.Sqrt(dx * dx + dz * dz);
			// Beyond 3 units the velocity eases toward 1.5 units per second aimed at the camera;
			// closer in it decays, and attacking starts below 2.9.
			if (dist > 3) {
				float dx2 = 1.5f * dx / dist;
				float dz2 = 1.5f * dz / dist;
				
				xI = Mathf.Lerp(xI, dx2, dt);
				zI = Mathf.Lerp(zI, dz2, dt);
			}
			else {
				xI *= (1f - dt * 2f);
				zI *= (1f - dt * 2f);
				
				if (!attacking && dist < 2.9f) {
					attacking = true;
					// The attack animation follows which legs remain, matching the choices in
					// RemovePart.
					if (!leftLeg.IsCut() && !rightLeg.IsCut()) {
						zombieAnimation.CrossFade("WalkAttack", 0.4f);
					}
					else if (!leftLeg.IsCut()) {
						zombieAnimation.CrossFade("HopLeftAttack", 0.4f);
					}
					else if (!rightLeg.IsCut()) {
						zombieAnimation.CrossFade("HopRightAttack", 0.4f);
					}
					else {
						zombieAnimation.CrossFade("CrawlAttack", 0.4f);
					}
				}
			}
			
			x += xI * dt;
			z += zI * dt;
			
			if (attacking) {
				attackCounter -= dt;
				// The first hit lands after 0.6 seconds, then one every 0.5 seconds.
				if (attackCounter <= 0) {
					Combo.ReduceCombo();
					attackCounter = 0.5f;
					Sound.PlaySound(SoundType.Hit, 0.6f);
				}
			}
		}

		// The transform is rebuilt from the x, y and z fields each frame.
		transform.position = new Vector3(x, y, z);
	}
}
