/*
 * Scales the background per screen aspect ratio: 1.2 for 16:9 and 4:3, 1.11 for 5:3, and unchanged
 * for 3:2.
 */
using UnityEngine;
using RenraDor;

public class ScreenRate_PopupPageInfo : ScreenRateHandler {
	public Transform Bg;
	
	protected override void On16x9Rate() {
		this.Bg.localScale = Vector3.one * 1.2f;
	}

	protected override void On5x3Rate() {
		this.Bg.localScale = Vector3.one * 1.11f;
	}
	
	protected override void On3x2Rate() {
		
	}
	
	protected override void On4x3Rate() {
		this.Bg.localScale = Vector3.one * 1.2f;
	}
	
}
