/*
 * Moves the camera along a list of rail points. It steers a smoothed position toward the current
 * point and stands there for the point's delay until no zombies are left. Then it advances, either
 * spawning the next point's zombies or holding until a named breakable breaks. Static state,
 * meaning the zombie list, delayCounter, the waiting flags and the instance, lets zombies,
 * breakables and end-of-game code reach it through static calls, so Awake and Start must run
 * first. It fades in from black at the start, and after the last point it fades to black and then
 * shows the end-game texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraRail : MonoBehaviour {
	
	public RailPoint[] points;
	protected int railIndex;
	protected float railTime = 0.1f;
	protected bool following = true;
	/// <summary>
	/// Seconds left standing at the current point; while it is positive the camera does not walk.
	/// It is static so BreakableBroken can reset it.
	/// </summary>
	protected static float delayCounter = 1.0f;
	protected float counter = 0.0f;
	protected float counterI = 0.0f;
	protected float yEulerI = 0.0f;
	protected float xEuler = 0.0f;
	protected float yEuler = 0.0f;
	/// <summary>
	/// Current velocity on x and z, eased toward the wanted velocity and damped every frame.
	/// </summary>
	protected float xI = 0.0f;
	protected float zI = 0.0f;
	/// <summary>
	/// Camera position on the ground plane; y is fixed at 2 when it is written to the transform.
	/// </summary>
	protected float x = 0.0f;
	protected float z = 0.0f;
	protected float pantCounter = 0.0f;
	protected float turnSpeed = 1.0f;
	protected float turnSpeedActual = 1.0f;
	protected float walkSpeed = 1.0f;
	protected Vector3 targetPosition;
	protected float facingAngle = 0.0f;
	public static bool waitingForBreakable = false;
	public static bool waitingForZombie = false;
	/// <summary>
	/// The breakable the upcoming point waits on. UseNextPoint sets it, and SetDelay holds the rail
	/// until it breaks.
	/// </summary>
	protected static Breakable breakableNext;
	
	private static CameraRail instance;
	public GameObject fader;
	private Material fadeMaterial;
	/// <summary>
	/// During the end fade, Fade sets this to 4, so the screen stays clear for 3 seconds and then
	/// darkens over the last second.
	/// </summary>
	private float fadeAlpha = 1.0f;
	private static bool fading = false;
	private static bool credits = false;
	private Color fadeColor;
	public Texture endGameTexture;
	public Projector bloodSprayProjectorPrefab;
	protected static Projector bloodSprayProjectorPrefabActual;
	
	protected static List<Zombie> zombies;
	
	
	void Awake() {
		zombies = new List<Zombie>();
		fadeMaterial = fader.renderer.material;
		fadeAlpha = 1.0f;
		fader.active = true;
		fadeMaterial.SetColor("_TintColor", new Color(0,0,0,fadeAlpha));
	}
	
	void Start () {
		instance = this;
		turnSpeed = 0;
		
		Math.SetupLookupTables();
		
		// The camera starts on point 0. After the initial one-second delay, with no zombies left,
		// UseNextPoint makes point 1 the first target.
		transform.position = points[0].transform.position;
		transform.eulerAngles = points[0].transform.eulerAngles;
		this.x = transform.position.x;
		this.z = transform.position.z;
		this.facingAngle = transform.eulerAngles.y;
	}
	
	public static Vector3 GetPosition() {
		return instance.transform.position;
	}
	
	public static void AddZombie(Zombie zombie) {
		if(!zombies.Contains(zombie)) zombies.Add(zombie);
	}
	
	public static void RemoveZombie(Zombie zombie) {
		if(zombies != null) {
			zombies.Remove(zombie);
		}
	}
	
	public static void BreakableBroken(Breakable breakable) {
		// Only the breakable the rail is held for can release it; the camera then waits half a
		// second while the current point's zombies spawn.
		if(breakableNext == breakable && waitingForBreakable) {
			delayCounter = 0.5f;
			waitingForBreakable = false;
			breakableNext = null;
			instance.points[instance.railIndex].SpawnZombies();
		}
	}
	
	protected void UseNextPoint() {
		turnSpeed = 1;
		// Cutting the smoothed turn rate makes the camera turn slowly as it sets off.
		turnSpeedActual *= 0.4f;
		railIndex++;
		if(railIndex < points.Length) {
			
			// A point with an awaited breakable spawns nothing here. Its zombies come when that
			// breakable's Slice calls the point back, or on arrival if it is already broken.
			if(points[railIndex].waitForBreakable != null) {
				breakableNext = points[railIndex].waitForBreakable;
			} else {
				points[railIndex].SpawnZombies();
			}
			
			targetPosition = points[railIndex].transform.position;
		} else {
			
			if(!fading) {
				Fade();
			}
			
			// Past the last point, this 4-second delay keeps the rail in its standing branch. Each
			// time the delay runs out, UseNextPoint returns here without walking.
			delayCounter = 4f;
		}
	}
	
	protected void SetDelay() {
		turnSpeed = 0.2f;
		delayCounter = points[railIndex].delay;
		// An intact awaited breakable freezes the rail, because Update returns early until
		// BreakableBroken clears the flag.
		if(breakableNext!=null && !breakableNext.broken) {
			waitingForBreakable = true;
		} else {
			points[railIndex].SpawnZombies();
		}
		if(points[railIndex].breakBreakable != null) {
			points[railIndex].breakBreakable.Collapse();
		}
	}
	
	/// <summary>
	/// Measures ground distance from the camera's position plus one second of velocity to the
	/// nearest zombie, returning 1000 when there are none. isCrawling comes from that zombie and is
	/// left unchanged when the list is empty.
	/// </summary>
	protected float GetDistToZombie(ref bool isCrawling) {
		float lowest = 1000;
		for(int i=0; i<zombies.Count; i++) {
			float x = zombies[i].x - (this.x + xI);
			float z = zombies[i].z - (this.z + zI);
			
			float dist = Mathf.Sqrt(x*x + z*z);
			if(dist < lowest) {
				lowest = dist;
				isCrawling = zombies[i].isCrawling;
			}
		}
		
		return lowest;
	}
	
	public static void Fade() {
		fading = true;
		instance.fadeAlpha = 4.0f;
		instance.fader.active = true;
	}
	
	void Update() {
		float dt = Time.deltaTime;
		
		if(!Application.isEditor && Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
			return;
		}
		
		if(credits) {
			// After the end fade, the tint eases toward mid-grey by dt each frame.
			fadeColor = fadeColor * (1-dt) + new Color(0.5f, 0.5f, 0.5f, 1.0f) * dt;
			fadeMaterial.SetColor("_TintColor", fadeColor);
		} else if(fadeAlpha > 0 && !fading) {
			fadeAlpha = Mathf.Clamp(fadeAlpha-dt, 0, 1);
			fadeMaterial.SetColor("_TintColor", new Color(0,0,0,fadeAlpha));
			if(fadeAlpha <= 0) {
				fader.active = false;
			}
		} else if(fading && fadeAlpha > 0) {
			fader.active = true;
			fadeAlpha = Mathf.Clamp(fadeAlpha-dt, 0, 7);
			fadeColor = new Color(0,0,0,Mathf.Clamp(1-fadeAlpha,0,1));
			fadeMaterial.SetColor("_TintColor", fadeColor);
			if(fadeAlpha <= 0) {
				credits = true;
				fadeMaterial.mainTexture = endGameTexture;
			}
		}
		
		if(waitingForBreakable) return;
		
		if(delayCounter > 0) {
			
			delayCounter-=dt;
			if(delayCounter <= 0) {
				// Leaving a point needs both the delay to run out and no tracked zombies;
				// otherwise it checks again every 0.2 seconds.
				if(zombies.Count <= 0) {
					UseNextPoint();
				} else {
					delayCounter = 0.2f;
				}
			}
			
			walkSpeed = Mathf.Clamp(walkSpeed-dt, 0.2f, 4);
			
			// The turn rate and its cap rise by 0.05 per degree between the camera's yaw and
			// facingAngle, so a 40-degree gap lifts the cap from 2 to 4.
			turnSpeed = Mathf.Clamp(turnSpeed + dt * (2.0f + Mathf.Abs(facingAngle-transform.eulerAngles.y)*0.05f), 0.1f, 2.0f + Mathf.Abs(facingAngle-transform.eulerAngles.y)*0.05f);
			
			xI*= 1f - dt * 4;
			zI*= 1f- dt * 4;
			
			x += xI * dt;
			z += zI * dt;
			
			bool isCrawling = false;
			float dist = GetDistToZombie(ref isCrawling);
			
			// Within 6 units of a zombie, the pitch eases toward 12 degrees down if that zombie
			// crawls and otherwise levels out; farther away it levels out faster.
			if(dist > 6) {
				xEuler*=1f-dt*3;
			} else {
				if(isCrawling) {
					xEuler = xEuler*(1-dt*2) + 12*dt*2;
				} else {
				xEuler*=1f-dt*2;
				}
			}
			
		} else {
			
			bool isCrawling = false;
			float dist = GetDistToZombie(ref isCrawling);
			
			if(dist > 6) {
				walkSpeed = Mathf.Clamp(walkSpeed+dt, 0.2f, 4);
				xEuler*=1f-dt*5;
			} else {
				if(isCrawling) {
					xEuler = xEuler*(1-dt*2) + 12*dt*2;
				} else {
				xEuler*=1f-dt*2;
				}
				// Near a zombie, walkSpeed decays quickly, so the speed drops toward its 0.2
				// minimum.
				walkSpeed*=(1-dt*15);
			}
		
			float dx = targetPosition.x - x;
			float dz = targetPosition.z - z;
			
			float mag = Mathf.Sqrt(dx*dx + dz*dz);
			// Wanted speed grows with distance. With walkSpeed 1 and 4 units to go it is 4.2, and
			// it is clamped between 0.2 and 7.
			float speed = Mathf.Clamp(0.2f + mag*walkSpeed, 0.2f, 7);
			float ix = speed * dx / mag;
			float iz = speed * dz / mag;
			
			xI+= (ix - xI)*dt*5;
			zI+= (iz - zI)*dt*5;
						
			xI*= 1 - dt*4;
			zI*= 1 - dt*4;
			
			x += xI * dt;
			z += zI * dt;
			// Within 3 units the camera turns to the point's own heading; within 0.2 it has
			// arrived and SetDelay starts the stop.
			if(mag < 3) {
				turnSpeed = Mathf.Clamp(turnSpeed + dt * 6, 0.1f, 4);
				facingAngle = points[railIndex].transform.eulerAngles.y;
				if(mag<=0.2f) {
					SetDelay();
				}
			} else {
				turnSpeed = Mathf.Clamp(turnSpeed - dt * 2, 0.1f, 6);
				// Farther out, the camera faces its direction of travel.
				facingAngle = Math.GetAngle(-dx,dz) * 180 / Mathf.PI - 90;
			}
			
			transform.position = new Vector3(x, 2, z);
			
		}
		
		turnSpeedActual = Mathf.Lerp(turnSpeedActual, turnSpeed, dt*1.2f);
		yEuler = Mathf.LerpAngle(yEuler, facingAngle, dt * turnSpeedActual);
		transform.eulerAngles = new Vector3(xEuler,yEuler,0);
	}
	
}
