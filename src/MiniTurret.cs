/*
 * Turret tower that turns on every update, plays its own fire animation and shows a child named
 * Glow only while selected.
 */
using UnityEngine;

public class MiniTurret : Tower {
	public override void SetupClass () {
		base.SetupClass ();
	}
	
	public override void UpdateClass () {
		base.UpdateClass ();
		UpdateRotation ();
	}
	
	public override void PlayFireAnim () {
		GetComponent<Animator>().Play("miniturret_fire");
	}
	
	protected override void Fire () {
		base.Fire ();
	}
	
	public override void Select () {
		base.Select ();
		
		ToggleHighlight (true);
	}
	
	public override void Deselect () {
		base.Deselect ();
		ToggleHighlight (false);
	}
	
	public override void ToggleHighlight (bool doHighlight) {
		// This looks up a child object named Glow by name each time the highlight is toggled.
		transform.FindChild ("Glow").gameObject.SetActive (doHighlight);
	}
}
