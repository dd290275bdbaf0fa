// Stand-in for Xamarin.Mac's AppKit application, windows and controllers (macOS only, served by no registry):
// only the members that the project calls, each doing in memory what AppKit does for its caller.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
	public enum NSApplicationTerminateReply { Cancel = 0, Now = 1, Later = 2 }

	public enum NSWindowButton { CloseButton = 0, ZoomButton = 2, FullScreenButton = 7 }

	public class NSApplicationDelegate : NSObject
	{
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;

		public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) => NSApplicationTerminateReply.Now;
	}

	public class NSApplication : NSResponder
	{
		internal List<NSWindow> Visible { get; } = new List<NSWindow>();
		readonly List<NSWindow> windows = new List<NSWindow>();
		internal bool Terminated { get; private set; }

		public static NSApplication SharedApplication { get; private set; }
		public NSApplicationDelegate Delegate { get; set; }

		// The windows that the application has shown, closed ones too.
		public NSWindow[] Windows => windows.ToArray();

		public static void Init()
		{
			SharedApplication = new NSApplication();
			NSNotificationCenter.DefaultCenter = new NSNotificationCenter();
			NSStoryboard.Reset();
			Gestures.Reset();
		}

		public static void Main(string[] args)
		{
			Launch();
			Gestures.Run(Console.In);
		}

		// Loads Main.storyboard from beside the program and shows its initial controller's window.
		public static void Launch()
		{
			NSStoryboard storyboard = NSStoryboard.MainStoryboard;
			storyboard.InstantiateApplication();
			((NSWindowController)storyboard.InstantiateInitialController()).ShowWindow(SharedApplication);
		}

		/// <summary>
		/// Only sets a flag, where AppKit ends the process. A Later reply acts like Cancel here,
		/// while AppKit waits for the delegate to answer afterwards.
		/// </summary>
		public void Terminate(NSObject sender)
		{
			if ((Delegate?.ApplicationShouldTerminate(this) ?? NSApplicationTerminateReply.Now) == NSApplicationTerminateReply.Now)
				Terminated = true;
		}

		internal void Shown(NSWindow window)
		{
			if (!windows.Contains(window))
				windows.Add(window);
		}

		internal void LastWindowClosed()
		{
			if (Delegate != null && Delegate.ApplicationShouldTerminateAfterLastWindowClosed(this))
				Terminate(this);
		}
	}

	public class NSStoryboardSegue : NSObject
	{
		public NSStoryboardSegue(string identifier, NSObject sourceController, NSObject destinationController)
		{
			// The source controller is dropped and no SourceController property exists, unlike
			// AppKit's segue.
			Identifier = identifier;
			DestinationController = destinationController;
		}

		public string Identifier { get; }
		public NSObject DestinationController { get; }
	}

	// What a storyboard scene gives its controller: the elements with an id, in storyboard order, and its segues.
	public class NSSceneController : NSResponder
	{
		public NSSceneController() { }

		public NSSceneController(IntPtr handle) : base(handle) { }

		internal List<KeyValuePair<string, NSObject>> Elements { get; } = new List<KeyValuePair<string, NSObject>>();
		internal Dictionary<string, Action<NSObject>> Segues { get; } = new Dictionary<string, Action<NSObject>>();

		public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }

		public void PerformSegue(string identifier, NSObject sender) => Segues[identifier](sender);
	}

	public class NSViewController : NSSceneController
	{
		NSView view;

		public NSViewController() { }

		public NSViewController(IntPtr handle) : base(handle) { }

		public NSView View
		{
			get
			{
				if (view == null)
					LoadView();
				return view;
			}
			set { view = value; }
		}

		public string Title { get; set; }
		public virtual NSObject RepresentedObject { get; set; }
		public NSViewController PresentingViewController { get; internal set; }

		public virtual void LoadView() => View = new NSView();
		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear() { }
		public virtual void ViewWillDisappear() { }

		public void DismissViewController(NSViewController viewController) => viewController.View.Window?.Close();
	}

	public class NSWindowController : NSSceneController
	{
		NSWindow window;

		public NSWindowController(IntPtr handle) : base(handle) { }

		public NSWindowController(NSWindow window) { Window = window; }

		public NSWindow Window
		{
			get { return window; }
			set { window = value; window.WindowController = this; }
		}

		public NSViewController ContentViewController => Window?.ContentViewController;

		public void ShowWindow(NSObject sender) => Window.MakeKeyAndOrderFront(sender);
	}

	public class NSWindow : NSResponder
	{
		readonly Dictionary<NSWindowButton, NSButton> buttons = new Dictionary<NSWindowButton, NSButton>();
		NSViewController contentViewController;

		public NSWindow()
		{
			foreach (NSWindowButton b in Enum.GetValues(typeof(NSWindowButton)))
				buttons[b] = new NSButton();
			buttons[NSWindowButton.CloseButton].Activated += (sender, e) => Close();
		}

		public string Title { get; set; } = "";
		public NSWindowController WindowController { get; internal set; }

		public NSViewController ContentViewController
		{
			get { return contentViewController; }
			set { contentViewController = value; value.View.Window = this; }
		}

		internal IEnumerable<KeyValuePair<string, NSObject>> Elements =>
			(WindowController?.Elements ?? Enumerable.Empty<KeyValuePair<string, NSObject>>())
			.Concat(ContentViewController?.Elements ?? Enumerable.Empty<KeyValuePair<string, NSObject>>());

		public static NSWindow GetWindowWithContentViewController(NSViewController contentViewController) =>
			new NSWindow { Title = contentViewController.Title ?? "", ContentViewController = contentViewController };

		public NSButton StandardWindowButton(NSWindowButton b) => buttons[b];

		/// <summary>
		/// A window already visible only moves to the end of the visible list, without
		/// ViewWillAppear again. Writing the title to the console is not something AppKit does.
		/// </summary>
		public void MakeKeyAndOrderFront(NSObject sender)
		{
			NSApplication app = NSApplication.SharedApplication;
			if (app.Visible.Remove(this))
			{
				app.Visible.Add(this);
				return;
			}
			ContentViewController?.ViewWillAppear();
			app.Visible.Add(this);
			app.Shown(this);
			foreach (NSTableView table in Elements.Select(e => e.Value).OfType<NSTableView>())
				table.ReloadData();
			Console.WriteLine("window: " + Title);
		}

		public void Close()
		{
			NSApplication app = NSApplication.SharedApplication;
			if (!app.Visible.Remove(this))
				return;
			ContentViewController?.ViewWillDisappear();
			if (app.Visible.Count == 0)
				app.LastWindowClosed();
		}
	}
}
