// Stand-in for Unity's engine (UnityEngine), written for this project: sound sources timed by
// their clips, Resources, the clock, the screen, the level and the log. The host part (the
// example, the tests) fills Resources.assets and sets Time, Screen and Application; no sound is
// played: Unity itself can't be had here.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;

		float end = float.MinValue;

		public bool isPlaying { get { return Time.time < this.end; } }

		public void Play(){ this.end = Time.time + this.clip.length; }

		public void Stop(){ this.end = float.MinValue; }
	}

	public static class Resources {
		public static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path){
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset : null;
		}
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	public static class Screen {
		public static int width = 1920;
		public static int height = 1080;
	}

	public static class Application {
		public static string loadedLevelName = "";
	}

	public static class Debug {
		public static void Log(object message){ Console.WriteLine(message); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest){}
	}
}
