// Stand-in for the Android side (AndroidJavaClass/AndroidJavaObject). UnityPlayer.currentActivity is
// a stand-in activity: every call is recorded; doPay (billing) answers unpaid by sending the failure
// back to the "EventListener" object as the Java side would. Only a test's own call to
// AnswerNextPayPaid makes one payment answer paid.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Each call made on the Android side: the method, then its arguments.</summary>
		public static readonly List<object[]> Calls = new List<object[]> ();
		static bool payNextPaid;

		internal static void Reset ()
		{
			Calls.Clear ();
			payNextPaid = false;
		}

		/// <summary>For a test only: the next doPay answers paid.</summary>
		public static void AnswerNextPayPaid () { payNextPaid = true; }

		public static IEnumerable<object[]> CallsOf (string method) { return Calls.Where (c => (string)c [0] == method); }

		protected readonly string className;
		public AndroidJavaObject (string className, params object[] args) { this.className = className; }

		public void Call (string method, params object[] args)
		{
			Calls.Add (new object[] { method }.Concat (args).ToArray ());
			if (method == "doPay") {
				GameObject listener = GameObject.Find ("EventListener");
				string payCode = args.Length > 1 ? Convert.ToString (args [1]) : "";
				bool paid = payNextPaid;
				payNextPaid = false;
				if (listener != null) listener.SendMessage (paid ? "PaySucceeded" : "PayFailed", payCode, SendMessageOptions.DontRequireReceiver);
			}
		}

		public T Call<T> (string method, params object[] args)
		{
			Call (method, args);
			return default(T);
		}

		public void CallStatic (string method, params object[] args) { Call (method, args); }
		public T CallStatic<T> (string method, params object[] args) { Call (method, args); return default(T); }

		public T GetStatic<T> (string field)
		{
			if (field == "currentActivity" && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject ("com.unity3d.player.UnityPlayerActivity");
			return default(T);
		}
		public T Get<T> (string field) { return GetStatic<T> (field); }
		public void Dispose () { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass (string className) : base (className) { }
	}
}
