/*
 * Scales the payment popup's background by screen aspect: 1.2 for 16:9 and 4:3, 1.11 for 5:3,
 * unchanged for 3:2.
 */
using UnityEngine;
using Common;

public class ScreenRate_PaymentActivity : ScreenRateHandler {
	public Transform Bg;
	protected override void On16x9Rate() {
		Bg.localScale = Vector3.one * 1.2f;
	}
	
	protected override void On5x3Rate() {
		Bg.localScale = Vector3.one * 1.11f;
	}
	
	protected override void On3x2Rate() {
		
	}
	
	protected override void On4x3Rate() {
		Bg.localScale = Vector3.one * 1.2f;
	}
}
