// Stand-in for the Unity engine (UnityEngine): AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable — the device's Java side: a device with no services.
// Its activity gives the app's files folder (Application.persistentDataPath) and a clipboard; other calls answer null/0/false.
// The in-app billing plugin answers unpaid: each request ends in the plugin's failure message to the game; only a test sets BillingAnswer.
using System;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>null: the store refuses every purchase (the device has no billing service). A test may set the purchase's JSON here to have startPurchase succeed with it.</summary>
		public static string BillingAnswer;

		const string Billing = "com.voltage.purchase.unity.PurchasePlugin";
		readonly string className;
		readonly object[] args;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			this.args = args;
		}

		public void Call(string methodName, params object[] args) { Answer(methodName, args); }

		public T Call<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args)); }

		public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Answer(methodName, args)); }

		public T GetStatic<T>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return As<T>(new AndroidJavaObject("android.app.Activity"));
			return default(T);
		}

		public void Dispose() { }

		static T As<T>(object value) { return value is T ? (T)value : default(T); }

		object Answer(string method, object[] a)
		{
			switch (className + "." + method)
			{
				case "android.app.Activity.getFilesDir":
					return new AndroidJavaObject("java.io.File", Application.persistentDataPath);
				case "java.io.File.getAbsolutePath":
					return args[0];
				case "android.app.Activity.runOnUiThread":
					((AndroidJavaRunnable)a[0])();
					return null;
				case "android.app.Activity.getSystemService":
					return (string)a[0] == "clipboard" ? new AndroidJavaObject("android.content.ClipboardManager") : null;
				case "android.content.ClipData.newPlainText":
					return new AndroidJavaObject("android.content.ClipData", a);
				case "android.content.ClipboardManager.setPrimaryClip":
					GUIUtility.systemCopyBuffer = (string)((AndroidJavaObject)a[0]).args[1];
					return null;
				case Billing + ".getProducts":
				case Billing + ".checkPurchased":
					SendToUnity("PurchaseObject", "CallBackFailed", "{\"error\":\"billing unavailable\"}");
					return null;
				case Billing + ".startPurchase":
					if (BillingAnswer != null) SendToUnity("PurchaseObject", "CallBackPurchased", BillingAnswer);
					else SendToUnity("PurchaseObject", "CallBackFailed", "{\"error\":\"canceled\"}");
					return null;
			}
			return null;
		}

		/// <summary>UnitySendMessage: the named active object's components get the message, if there is such an object.</summary>
		static void SendToUnity(string objectName, string method, string message)
		{
			foreach (GameObject go in World.objects.ToArray())
				if (!go.destroyed && !go.asset && go.name == objectName && go.activeInHierarchy)
				{
					go.SendMessage(method, message, SendMessageOptions.DontRequireReceiver);
					return;
				}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
