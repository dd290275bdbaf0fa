// Stand-in for Xamarin.Mac's Foundation and CoreGraphics (macOS only, served by no registry):
// only the members that the project calls, each doing in memory what Foundation does for its caller.
using System;
using System.Collections.Generic;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class OutletAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ActionAttribute : Attribute
	{
		public ActionAttribute(string selector) { Selector = selector; }
		public string Selector { get; }
	}

	public class NSObject : IDisposable
	{
		public NSObject() { }

		/// <summary>
		/// Ignores the handle, unlike Xamarin.Mac, which wraps that native object.
		/// </summary>
		public NSObject(IntPtr handle) { }

		public virtual void AwakeFromNib() { }

		// Queued for the run loop, which runs it between gestures; where no run loop runs, it runs at once.
		public void BeginInvokeOnMainThread(Action action) => AppKit.Gestures.Post(action);

		/// <summary>
		/// Releases nothing, unlike Xamarin.Mac, which releases the native object.
		/// </summary>
		public void Dispose() { }
	}

	public class NSString : NSObject
	{
		protected string value;

		public NSString() : this("") { }

		public NSString(string str) { value = str ?? ""; }

		public static explicit operator NSString(string str) => new NSString(str);

		public override string ToString() => value;
	}

	public class NSMutableString : NSString
	{
		public void SetString(NSString str) { value = str?.ToString() ?? ""; }
	}

	public class NSDate : NSObject
	{
		readonly DateTime date;

		public NSDate(DateTime date) { this.date = date; }

		public static explicit operator DateTime(NSDate date) => date.date;
	}

	public class NSUrl : NSObject
	{
		public NSUrl(string path) { Path = path; }

		public string Path { get; }
	}

	public class NSNotification : NSObject
	{
	}

	public class NSNotificationCenter : NSObject
	{
		readonly List<KeyValuePair<string, Action<NSNotification>>> observers = new List<KeyValuePair<string, Action<NSNotification>>>();

		public static NSNotificationCenter DefaultCenter { get; internal set; } = new NSNotificationCenter();

		public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
		{
			lock (observers)
				observers.Add(new KeyValuePair<string, Action<NSNotification>>(aName.ToString(), notify));
			// Returns the center itself, unlike Xamarin.Mac's observer token.
			return this;
		}

		public void PostNotificationName(string aName, NSObject anObject)
		{
			// anObject is dropped; Xamarin.Mac sets it as the notification's Object.
			var notification = new NSNotification();
			List<KeyValuePair<string, Action<NSNotification>>> all;
			lock (observers)
				all = new List<KeyValuePair<string, Action<NSNotification>>>(observers);
			foreach (var observer in all)
				if (observer.Key == aName)
					observer.Value(notification);
		}
	}
}

namespace CoreGraphics
{
	public struct CGRect
	{
		public CGRect(double x, double y, double width, double height)
		{
			X = x; Y = y; Width = width; Height = height;
		}

		public double X, Y, Width, Height;
	}
}
