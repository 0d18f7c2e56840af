/*
 * Counts the shown score up toward the target raised by AddScore and displays it zero-padded to
 * six digits. It ticks about every 0.0457 seconds, and each step is sized by the remaining gap: a
 * gap over 2500 moves 150 per tick, and a gap of 30 moves 2.
 */
using UnityEngine;

public class Score : MonoBehaviour {
	
	private static TextMesh textMesh;
	private int score = 0;
	private static int scoreTo = 0;
	private float counter = 0;
	
	void Awake() {
		textMesh = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
	}
	
	public static void AddScore(int s) {
		scoreTo+=s;
	}
	
	void Update () {
		counter += Time.deltaTime;
		
		if(counter>0.0457f) {
		counter-=0.0457f;
		
		// A gap of exactly 2500 falls to the next band and moves 100.
		if(score + 2500 < scoreTo) {
			score+=150;
		} else if(score + 1500 < scoreTo) {
			score+=100;
		} else if(score + 600 < scoreTo) {
			score+=50;
		} else if(score + 250 < scoreTo) {
			score+=20;
		} else if(score + 100 < scoreTo) {
			score+=10;
		} else if(score + 50 < scoreTo) {
			score+=5;
		} else if(score + 20 < scoreTo) {
			score+=2;
		} else if(score < scoreTo) {
			score++;
		}
		
		if(score<10) {
			textMesh.text = "00000" + score;
		} else if (score<100) {
			textMesh.text = "0000" + score;
		} else if (score<1000) {
			textMesh.text = "000" + score;
		} else if (score<10000) {
			textMesh.text = "00" + score;
		} else if (score<100000) {
			textMesh.text = "0" + score;
		} else {
			textMesh.text = "" + score;
		}
		}
	}
}
