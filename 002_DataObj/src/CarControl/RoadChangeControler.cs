/*
 * Builds a looping chain of road scenes, keeps one hidden instance of each road prefab plus a Tube
 * prefab, and moves the current road along that chain as the car passes checkpoints and scene
 * triggers. init must run before start, PassCheckPoint or SwitchSceneAsyc, because each of them
 * dereferences the current road.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace CarControl
{
	public class RoadChangeControler : MonoBehaviour {
		Road road;

		static RoadChangeControler _sharedInstance;

		public Dictionary<string, GameObject> roads = new Dictionary<string, GameObject> ();

		void Awake ()
		{
			_sharedInstance = this;
		}

		public static RoadChangeControler Instance ()
		{
			return _sharedInstance;
		}

		public void init () {
			//生成Road 实例; 
			string[] roadNames = new string[]{"Ocean", "Bridge", "Caoyuan", "Desert"};
			Road root = null;
			foreach (string s in roadNames) {
				Road load = new Road () {
					name = s
				};
				GameObject go = Object.Instantiate (Resources.Load ("Roads/" + s)) as GameObject;
				go.SetActive (false);
				roads.Add (s, go);

				if (root == null) {
					road = load;
					root = load;
				} else {
					road.nextScene = load;
					road = load;
				}
			}

			// Tube
			GameObject tube = Object.Instantiate (Resources.Load ("Roads/Tube")) as GameObject;
			tube.SetActive (false);
			roads.Add ("Tube", tube);

			// The last road in the loop (Desert) points back to the first (Ocean), so following
			// nextScene never runs off the end of the chain.
			road.nextScene = root;
			road = root;
			road.initRoad ();
		}

		public void start () {
			road.start ();
		}

		public void PassCheckPoint () {
			road.prePareNext ();
		}

		public IEnumerator SwitchSceneAsyc () {
			road.CarIn ();
			if (road.isEnd ()) {
				road.initNextRoad ();		//开始实例化下个场景;
				Road rd = road.getNextRoad ();
				// The next road receives the current road's zEnd before it becomes current, so its
				// z values continue from where this road stopped.
				rd.zEnd = road.zEnd;
				road = rd;
			}

			yield return null;
		}

		public bool ReachSceneTrigger (float z) {
			return road.zTrigger <= z;
		}
	}
}
