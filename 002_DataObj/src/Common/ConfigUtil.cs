/*
 * Holds the game configuration as a parsed JSON dictionary behind a lazily created singleton. Init
 * must be called first. It reads config.dat from local storage when that file has content, and
 * otherwise falls back to the bundled Config/config text asset. The query methods then read the
 * CARS and NOTIFICATION sections of that dictionary.
 */
using fastJSON;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Common
{
	public class ConfigUtil
	{
		private Dictionary<string, object> jsData;
		private static ConfigUtil intance;

		public static ConfigUtil Instance {
			get {
				if (intance == null) {
					intance = new ConfigUtil ();
				}
				return intance;
			}
		}

		public void Init ()
		{
			string configStr = LocalStorage.ReadData ("config.dat");

			if (String.IsNullOrEmpty (configStr)) {
				TextAsset ta = (TextAsset)Resources.Load ("Config/config", typeof(TextAsset));
				jsData = JSON.Instance.Parse (ta.text) as Dictionary<string,object>;
			} else {
				jsData = JSON.Instance.Parse (configStr) as Dictionary<string,object>;
			}
		}

		public Dictionary<string, object> Config {
			get { return jsData; }
		}

		/// <summary>
		/// Keeps only CARS entries whose value is a dictionary with type equal to "car" and whose
		/// CarObj reports isShow after InitData. Every other entry is skipped without notice.
		/// </summary>
		public BetterList<DataObj.CarObj> GetAllCars ()
		{
			BetterList<DataObj.CarObj> list = new BetterList<DataObj.CarObj> ();
			IDictionary cars = jsData.GetValue<IDictionary> ("CARS");
			foreach (DictionaryEntry de in cars) {
				if (de.Value is IDictionary) {
					IDictionary dict = (IDictionary)de.Value;
					if (dict.Contains ("type")) {
						string s = dict.GetValue<string> ("type");
						if ("car".Equals (s)) {
							DataObj.CarObj car = new DataObj.CarObj ();
							car.InitData (dict);
							if (car.isShow) {
								list.Add (car);
							}
						}
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Returns null when carId is not in CARS or when its carSubIds string is empty. Otherwise
		/// it splits on commas with no trimming, so "a,b" yields two ids.
		/// </summary>
		public BetterList<string> GetCarSubIds (string carId)
		{
			IDictionary cars = jsData.GetValue<IDictionary> ("CARS");
			if (cars.Contains (carId)) {
				string carSubIds = cars.GetValue<IDictionary> (carId).GetValue<string> ("carSubIds");
				if (!String.IsNullOrEmpty (carSubIds)) {
					string[] subIds = carSubIds.Split (',');
					BetterList<string> list = new BetterList<string> ();
					foreach (string id in subIds) {
						list.Add (id);
					}
					return list;
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the random notification message, title = [0], body = [1]
		/// </summary>
		/// <returns>The random notification message.</returns>
		public BetterList<string> GetRandomNotificationMsg ()
		{
			IList msgs = Config.GetValue<IList> ("NOTIFICATION");
			// The bounds are 0 and Count - 1, so the index stays inside msgs for any non-empty
			// list. A single message always gives index 0.
			int randomInt = NGUITools.RandomRange (0, msgs.Count - 1);
			IDictionary msg = msgs [randomInt] as IDictionary;
			BetterList<string> list = new BetterList<string> ();
			list.Add (msg.GetValue<string> ("title"));
			list.Add (msg.GetValue<string> ("body"));
			return list;
		}
	}
}
