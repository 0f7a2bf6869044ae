/*
 * Routes named events to callbacks through one lazily created shared instance; listeners are kept
 * per name in registration order, and Dispatch hands each one a new EventObj holding the name,
 * target and data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Common {
	public class GlobalEvent {
		//-----event type-----
		public const string ENTER_CAR_SELECTION = "enter_car_selection";
		public const string START_RACE_BTN_CLICKED = "start_race_btn_clicked";
		public const string UPGRADE_CAR_BTN_CLICKED = "upgrade_car_btn_clicked";
		public const string BUY_ITEM_BTN_CLICKED = "buy_item_btn_clicked";
		//-----event type-----
		
		private static GlobalEvent _instance;
		private IDictionary<string, ICollection<Eventlistener>> listeners = new Dictionary<string, ICollection<Eventlistener>>();
	
		public GlobalEvent() {
		}
	
		public static GlobalEvent Instance {
			get {
				if (_instance == null) {
					_instance = new GlobalEvent();
				}
				return _instance;
			}
		}
	
		public void addEventListener(string name, Eventlistener listener) {
			if (!listeners.ContainsKey(name)) {
				listeners[name] = new LinkedList<Eventlistener>();
			}
	
			// Registering the same listener twice for a name is ignored, so it still runs only
			// once per dispatch.
			if (listeners[name].Contains(listener)) {
				return;
			}
			listeners[name].Add(listener);
		}
	
		public void removeEventListener(string name, Eventlistener listener) {
			if (listeners.ContainsKey(name) && listeners[name].Contains(listener)) {
				listeners[name].Remove(listener);
			}
		}
	
		public void removeEventListener(string name) {
			if (listeners.ContainsKey(name)) {
				// Clears the list but keeps the key, so later dispatches of this name build an
				// EventObj and call nobody.
				listeners[name].Clear();
			}
		}
	
		public void Dispatch(string name) {
			Dispatch(name, null);
		}
	
		public void Dispatch(string name, object target) {
			Dispatch(name, target, null);
		}
	
		public void Dispatch(string name, object target, object data) {
			if (listeners.ContainsKey(name)) {
				EventObj e = new EventObj();
				e.type = name;
				e.data = data;
				e.target = target;
				// Adding or removing a listener for this name from inside a callback changes the
				// list during enumeration, which throws.
				foreach (Eventlistener listener in listeners[name]) {
					listener(e);
				}
			}
		}
	}
}
