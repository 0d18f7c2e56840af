using UnityEngine;

/// <summary>
/// Angles read from an arctangent table built once, so headings need no atan2 each frame.
/// </summary>
public static class Math {
	
	private const int tableSize = 1024;
	private static float[] atanTable;
	
	public static void SetupLookupTables() {
		if(atanTable != null) return;
		// atanTable[i] is the arctangent of i / tableSize, for slopes 0..1.
		atanTable = new float[tableSize + 1];
		for(int i=0; i<=tableSize; i++) {
			atanTable[i] = (float)System.Math.Atan((double)i / tableSize);
		}
	}
	
	/// <summary>
	/// The angle of the vector (x, y) from the +x axis, in radians from -PI to PI.
	/// </summary>
	public static float GetAngle(float x, float y) {
		float ax = Mathf.Abs(x);
		float ay = Mathf.Abs(y);
		if(ax == 0 && ay == 0) return 0;
		
		// Steep slopes are read as PI/2 less the angle of the flipped slope.
		float angle;
		if(ax >= ay) {
			angle = atanTable[(int)(ay / ax * tableSize + 0.5f)];
		} else {
			angle = Mathf.PI / 2 - atanTable[(int)(ax / ay * tableSize + 0.5f)];
		}
		
		if(x < 0) angle = Mathf.PI - angle;
		if(y < 0) angle = -angle;
		return angle;
	}
}
