// Stand-in for the Unity engine: the player's camera, sound, clock, platform, console and scene
// loading. No window or sound device: nothing is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android,
		IPhonePlayer
	}

	public static class Application
	{
		public static int targetFrameRate;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}
	}

	public static class Time
	{
		/// <summary>
		/// Advances 0.02 s each fixed step.
		/// </summary>
		public static float fixedTime
		{
			get { return (float)Host.now; }
		}
	}

	public class Camera : Component
	{
		public float orthographicSize = 5;
		public float aspect = 1;

		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(); }
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		private float _volume = 1;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public float time;

		public bool isPlaying { get; private set; }

		/// <summary>
		/// As in Unity, a destroyed source throws.
		/// </summary>
		public float volume
		{
			get { return _volume; }
			set
			{
				if (destroyed) throw new MissingReferenceException("The AudioSource has been destroyed.");
				_volume = value;
			}
		}

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void UnPause() { isPlaying = true; }

		/// <summary>
		/// Plays the clip on a new object named "One shot audio", destroyed once the clip's
		/// length has passed.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
		{
			var gameObject = new GameObject("One shot audio");
			gameObject.transform.position = position;
			var source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Host.Schedule(source, null, () => Destroy(gameObject), clip == null ? 0 : clip.length, 0);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// Scenes are not written: this records the name and destroys every live object that
		/// DontDestroyOnLoad does not keep.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			Host.Scene = sceneName;
			foreach (GameObject gameObject in Host.objects.ToArray())
			{
				if (gameObject.transform.parent == null && !gameObject.kept) Object.Destroy(gameObject);
			}
		}
	}
}
