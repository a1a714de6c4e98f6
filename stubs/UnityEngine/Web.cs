// Stand-in for the Unity engine (UnityEngine.dll): WWW and WWWForm do real HTTP through .NET's web
// request stack (so http_proxy applies under Mono); GUI draws nothing, it answers the host's input.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0) body.Append('&');
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
	}

	/// <summary>A GET, or a POST of the form (application/x-www-form-urlencoded), run in the background.</summary>
	public sealed class WWW : YieldInstruction
	{
		volatile bool done;
		readonly Thread thread;
		string body = string.Empty;
		string failure;

		public WWW(string url) : this(url, (byte[])null) { }

		public WWW(string url, WWWForm form) : this(url, form.data) { }

		WWW(string url, byte[] post)
		{
			this.url = url;
			thread = new Thread(() => Fetch(post)) { IsBackground = true };
			thread.Start();
		}

		public string url { get; private set; }

		// Frames here run faster than real time: a coroutine waiting on the request holds the
		// frame until it is done (at most 30 s), so it resumes on the frame after, every run.
		internal bool Finish()
		{
			thread.Join(30000);
			return done;
		}
		public bool isDone { get { return done; } }
		public string text { get { return body; } }

		/// <summary>Null when the request succeeded.</summary>
		public string error { get { return failure; } }

		void Fetch(byte[] post)
		{
			try
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				if (post != null)
				{
					request.Method = "POST";
					request.ContentType = "application/x-www-form-urlencoded";
					using (Stream s = request.GetRequestStream()) s.Write(post, 0, post.Length);
				}
				using (WebResponse response = request.GetResponse())
				using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
					body = reader.ReadToEnd();
			}
			catch (WebException e)
			{
				failure = e.Message;
				if (e.Response != null)
					using (StreamReader reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
						body = reader.ReadToEnd();
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
			done = true;
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public bool wordWrap;
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
	}

	public class GUISkin
	{
		public GUIStyle textField = new GUIStyle();
	}

	/// <summary>
	/// Immediate-mode GUI, called once a frame in OnGUI. GUI coordinates run from the top left; a
	/// window's controls are relative to the window. Button is true when this frame's touch falls
	/// in its rectangle; TextField returns what the host typed this frame.
	/// </summary>
	public static class GUI
	{
		internal static Vector2 offset;
		public static bool enabled = true;
		public static GUISkin skin = new GUISkin();

		public delegate void WindowFunction(int id);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, Texture image, GUIStyle style)
		{
			Vector2 outer = offset;
			offset = new Vector2(outer.x + clientRect.x, outer.y + clientRect.y);
			try { func(id); }
			finally { offset = outer; }
			return clientRect;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			string typed = Engine.typed;
			if (typed == null || !enabled) return text;
			return typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			if (!enabled || Engine.touches.Length == 0) return false;
			Vector2 touch = Engine.touches[0].position;
			Rect r = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
			return r.Contains(new Vector2(touch.x, Screen.height - touch.y));
		}

		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
