// Stand-in for UnityEngine (Unity engine): Time, Application, Input, Debug, Screen and attributes. Not the real engine.
using System;
using System.IO;

namespace UnityEngine
{
	// A fixed frame clock: one frame and one physics step are 1/60 s each.
	public static class Time
	{
		public static float deltaTime { get { return (float)EngineLoop.FrameSeconds; } }
		public static float fixedDeltaTime { get { return (float)EngineLoop.FrameSeconds; } }
		public static float time { get { return (float)EngineLoop.time; } }
		public static float fixedTime { get { return (float)EngineLoop.fixedTime; } }
		public static float timeSinceLevelLoad { get { return (float)(EngineLoop.time - EngineLoop.levelLoadTime); } }
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		LinuxPlayer,
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;

		public static string dataPath { get { return EngineLoop.DataPath; } }

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		// The host's registered scene is built within the next two frames.
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.QueueLoad(levelName); }

		public static void Quit() { EngineLoop.HasQuit = true; }

		// Art is blank: writes a blank PNG of the screen's size times superSize.
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int factor = superSize < 1 ? 1 : superSize;
			Texture2D tex = new Texture2D(Screen.width * factor, Screen.height * factor, TextureFormat.RGB24, false);
			File.WriteAllBytes(filename, tex.EncodeToPNG());
		}
	}

	public enum KeyCode
	{
		None,
		Escape,
		Return,
		Space,
		O,
		P,
		F12,
	}

	public static class Input
	{
		// True during the frame the host pressed the key.
		public static bool GetKeyDown(KeyCode key) { return EngineLoop.IsKeyDown(key); }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineLoop.LogHandler(message == null ? "Null" : message.ToString()); }

		// Nothing is drawn.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation,
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// The host may set the size; portrait orientations make the screen taller than wide.
	public static class Screen
	{
		static ScreenOrientation currentOrientation;

		public static int width { get; set; }
		public static int height { get; set; }
		public static int sleepTimeout { get; set; }

		static Screen() { ResetDefaults(); }

		internal static void ResetDefaults()
		{
			width = 1280;
			height = 720;
			sleepTimeout = SleepTimeout.SystemSetting;
			currentOrientation = ScreenOrientation.LandscapeLeft;
		}

		public static ScreenOrientation orientation
		{
			get { return currentOrientation; }
			set
			{
				currentOrientation = value;
				bool portrait = value == ScreenOrientation.Portrait || value == ScreenOrientation.PortraitUpsideDown;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if ((portrait && width > height) || (landscape && height > width))
				{
					int w = width;
					width = height;
					height = w;
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type requiredType;
		public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
}
