using UnityEngine;
using Common;

/// <summary>
/// Store window; opens on the tab at Idx, which must be set before Start runs.
/// </summary>
public class WindowStoreBuying : MonoBehaviour {
	public TabButtonCollection Navigation;
	private int _idx;
	public int Idx {
		get {
			return this._idx;
		}
		set {
			this._idx = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		this.NavigateToIdx(this.Idx);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Also reached through SendMessageUpwards from the store items.
	/// </summary>
	public void NavigateToIdx(int idx) {
		this.Navigation.Navigate(idx);
	}
	
	void OnClose() {
		GlobalUtils.DestroyGameObject(this.gameObject, true);
	}
}
