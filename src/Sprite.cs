using UnityEngine;

/// <summary>
/// A flat textured quad; StrikeLine fades it through its tint.
/// </summary>
public class Sprite : MonoBehaviour {
	
	public void SetColor(Color color) {
		renderer.material.SetColor("_TintColor", color);
	}
}
