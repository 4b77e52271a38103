using System.Collections.Generic;
using UnityEngine;

namespace Telretor
{
	/// <summary>
	/// Integer values kept in PlayerPrefs. Changes are buffered until Save; reads see them at once.
	/// </summary>
	public static class Storage
	{
		private static Dictionary<string, int> changes = new Dictionary<string, int>();

		/// <summary>
		/// Zero for a key that was never stored.
		/// </summary>
		public static int GetInt(string key)
		{
			int value;

			if(changes.TryGetValue(key, out value))
			{
				return value;
			}

			return PlayerPrefs.GetInt(key);
		}

		public static void SetInt(string key, int value)
		{
			changes[key] = value;
		}

		public static void Save()
		{
			foreach(KeyValuePair<string, int> change in changes)
			{
				PlayerPrefs.SetInt(change.Key, change.Value);
			}

			changes.Clear();

			PlayerPrefs.Save();
		}
	}
}
