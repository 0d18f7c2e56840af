/*
 * Enumerations naming the music tracks and sound effects that callers select.
 */
using UnityEngine;

public enum MusicType { Menu, Stage, Win }

public enum SoundType { 
	Hit, 
	Fall, 
	Explode, 
	WoodenSmash, 
	Blood, 
	Swipe, 
	Dismember, 
	None, 
	Cut, 
	Break, 
	Glass,
	Appliance
}
