/*
 * Keeps a global combo count and shows it as text. AddCombo raises it and restarts the decay
 * timer, and Update lowers it by one for every 0.75 seconds without a hit. ReduceCombo removes a
 * quarter and tints the text orange-red for half a second. All state is static, so one instance's
 * Awake must store the text mesh before any call.
 */
using UnityEngine;

public class Combo : MonoBehaviour {
	
	private static TextMesh textMesh;
	private static int combo = 0;
	private static float counter = 0.0f;
	private static float comboCancelRate = 0.75f;
	private static bool isRed = false;
	private static float redCountDown = 0.0f;
	
	void Awake() {
		textMesh = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
	}
	
	public static void AddCombo(int cI) {
		counter = 0;
		combo+=cI;
		UpdateText();
	}
	
	public static int GetCombo() {
		return combo;
	}
	
	public static void ReduceCombo() {
		// This is integer division: a combo of 7 loses 1, and a combo of 3 loses nothing.
		combo-=combo/4;
		isRed = true;
		UpdateText();
		redCountDown = 0.5f;
	}
	
	protected static void UpdateText() {
		if(combo<10) {
			// Single digits are padded, so 5 shows as COMBO 05.
			textMesh.text = "COMBO 0" + combo;
		} else {
			textMesh.text = "COMBO " + combo;
		}
		if(isRed) {
			textMesh.renderer.material.SetColor("_Color", new Color(1.0f, 0.25f, 0, 1));
		} else {
			textMesh.renderer.material.SetColor("_Color", Color.white);
		}
	}
	
	
	void Update () {
		counter+=Time.deltaTime;
		if(counter>comboCancelRate) {
			counter-=comboCancelRate;
			combo--;
			if(combo<=0) {
				combo = 0;
			}
			UpdateText();
		}
		if(isRed) {
			redCountDown-=Time.deltaTime;
			if(redCountDown <= 0) {
				isRed = false;
				UpdateText();
			}
		}
	}
}
