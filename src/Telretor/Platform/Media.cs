using UnityEngine;

namespace Telretor.Platform
{
	/// <summary>
	/// Opens store pages and social pages; the addresses come from Settings.
	/// </summary>
	public class Media
	{
		/// <summary>
		/// Opens the store page of another application: by bundle on Android, by id elsewhere.
		/// </summary>
		public static void OpenApplication(string id, string bundle)
		{
			if(UnityEngine.Application.platform == RuntimePlatform.Android)
			{
				UnityEngine.Application.OpenURL(string.Format(Settings.storeAndroid, bundle));
			}
			else
			{
				UnityEngine.Application.OpenURL(string.Format(Settings.storeIOS, id));
			}
		}

		public static void OpenFacebook()
		{
			UnityEngine.Application.OpenURL(Settings.facebook);
		}

		public static void OpenTwitter()
		{
			UnityEngine.Application.OpenURL(Settings.twitter);
		}
	}
}
