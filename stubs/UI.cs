// Stand-ins for Unity 5's UnityEngine.UI widgets and its Advertisements package: only what the
// level's scripts use.
using System;

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text;
	}

	public class Image : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	// Shows no ad: each one ends at once with the result below; ready is false only when a test sets it.
	public static class Advertisement
	{
		public static ShowResult result = ShowResult.Finished;
		public static bool ready = true;
		public static bool IsReady(string placementId) => ready;
		public static void Show(string placementId, ShowOptions options) => options.resultCallback(result);
	}
}
