using UnityEngine;

/// <summary>
/// The floating name or points of a break or a kill. It faces the camera, rises a little while it
/// lives and destroys itself after its lifetime.
/// </summary>
public class PointsText : MonoBehaviour {
	
	public float time = 1.0f;
	public float riseSpeed = 0.4f;
	private float counter = 0;
	private TextMesh textMesh;
	
	void Awake() {
		textMesh = GetComponent(typeof(TextMesh)) as TextMesh;
	}
	
	public void SetText(string text) {
		textMesh.text = text;
	}
	
	public void SetScale(float scale) {
		transform.localScale = new Vector3(scale, scale, scale);
	}
	
	void Update() {
		counter += Time.deltaTime;
		
		if(counter >= time) {
			Destroy(gameObject);
			return;
		}
		
		transform.position += Vector3.up * riseSpeed * Time.deltaTime;
		// Turned as the camera is, so the text reads straight on.
		transform.eulerAngles = Camera.main.transform.eulerAngles;
	}
}
