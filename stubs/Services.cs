// Stand-ins for the Heyzap ads SDK and the Omniata analytics SDK (outside services, not rebuilt):
// they record that ads started and that the app launched; no ad is shown and nothing is sent.
using UnityEngine;

namespace Heyzap
{
	public class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;

		public static bool started { get; private set; }

		public static void Start(string publisherId, int options)
		{
			started = true;
		}
	}
}

namespace OmniataSDK
{
	public class Omniata : MonoBehaviour
	{
		public enum LogLevel
		{
			Verbose,
			Debug,
			Info,
			Warn,
			Error
		}

		public static Omniata Instance;

		/// <summary>
		/// The user id of the launch recorded; null before it.
		/// </summary>
		public string launchedUserId { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		public void appDidLaunch(string apiKey, string userId, string org, LogLevel logLevel)
		{
			launchedUserId = userId;
		}
	}
}
