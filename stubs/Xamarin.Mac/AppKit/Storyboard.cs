// Stand-in for Xamarin.Mac's NSStoryboard (macOS only, served by no registry): makes a scene's objects from
// Main.storyboard, sets its outlets, hooks its actions and segues, then loads the controller's view
// (ViewDidLoad) before AwakeFromNib, as AppKit does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public class NSStoryboard : NSObject
	{
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
		static NSStoryboard main;
		readonly XDocument document;

		NSStoryboard(string path) { document = XDocument.Load(path); }

		public static NSStoryboard MainStoryboard =>
			main ?? (main = new NSStoryboard(Path.Combine(AppContext.BaseDirectory, "Main.storyboard")));

		internal static void Reset() => main = null;

		public NSObject InstantiateInitialController() =>
			Instantiate(SceneObject((string)document.Root.Attribute("initialViewController")));

		public NSObject InstantiateControllerWithIdentifier(string identifier) =>
			Instantiate(document.Descendants().First(e => (string)e.Attribute("storyboardIdentifier") == identifier));

		internal void InstantiateApplication() => Instantiate(document.Descendants("application").First());

		XElement SceneObject(string id) => document.Descendants("objects").Elements().First(e => (string)e.Attribute("id") == id);

		NSObject Instantiate(XElement root)
		{
			var objects = new Dictionary<XElement, NSObject>();
			var byId = new Dictionary<string, NSObject>();
			foreach (XElement e in root.Parent.Descendants().Where(e => e.Attribute("id") != null))
			{
				NSObject obj = Create(e);
				if (obj == null)
					continue;
				objects[e] = obj;
				byId[(string)e.Attribute("id")] = obj;
				XElement parent = e.Ancestors().FirstOrDefault(objects.ContainsKey);
				if (parent != null)
					Place(objects[parent], e, obj);
				if (e != root && objects[root] is NSSceneController scene)
					scene.Elements.Add(new KeyValuePair<string, NSObject>((string)e.Attribute("id"), obj));
			}

			NSObject owner = objects[root];
			XElement content = null;
			foreach (XElement c in root.Parent.Descendants().Where(c => c.Parent.Name == "connections"))
			{
				NSObject holder = objects[c.Parent.Parent];
				if (c.Name == "outlet")
					holder.GetType().GetProperty((string)c.Attribute("property"), Members).SetValue(holder, byId[(string)c.Attribute("destination")]);
				else if (c.Name == "action")
				{
					string selector = (string)c.Attribute("selector");
					MethodInfo method = owner.GetType().GetMethods(Members)
						.First(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == selector);
					Hook(holder, sender => method.Invoke(owner, new object[] { sender }));
				}
				else if ((string)c.Attribute("kind") == "relationship")
					content = c;
				else if (c.Name == "segue")
				{
					XElement segue = c;
					Action<NSObject> perform = sender => Perform((NSSceneController)owner, segue, sender);
					if (segue.Attribute("identifier") != null)
						((NSSceneController)owner).Segues[(string)segue.Attribute("identifier")] = perform;
					if (holder != owner)
						Hook(holder, perform);
				}
			}

			if (owner is NSWindowController windowController && content != null)
				windowController.Window.ContentViewController = (NSViewController)Instantiate(SceneObject((string)content.Attribute("destination")));
			if (owner is NSViewController viewController)
				viewController.ViewDidLoad();
			owner.AwakeFromNib();
			return owner;
		}

		static NSObject Create(XElement e)
		{
			string name = e.Name.LocalName;
			string customClass = (string)e.Attribute("customClass");
			NSObject obj;
			if (name == "application")
				obj = NSApplication.SharedApplication;
			else if (customClass != null)
			{
				Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
					.First(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == customClass);
				obj = (NSObject)(type.GetConstructor(new[] { typeof(IntPtr) }) != null
					? Activator.CreateInstance(type, IntPtr.Zero)
					: Activator.CreateInstance(type, true));
			}
			else
			{
				Type type = typeof(NSStoryboard).Assembly.GetType("AppKit.NS" + char.ToUpper(name[0]) + name.Substring(1));
				if (type == null)
					return null;
				obj = (NSObject)Activator.CreateInstance(type);
			}

			string title = (string)e.Attribute("title") ?? (string)e.Attribute("label");
			if (title != null)
				(obj.GetType().GetProperty("Title") ?? obj.GetType().GetProperty("Label"))?.SetValue(obj, title);
			if (obj is NSView view && e.Attribute("toolTip") != null)
				view.ToolTip = (string)e.Attribute("toolTip");
			if (obj is NSButton button && (string)e.Attribute("buttonType") == "check")
				button.SetButtonType(NSButtonType.Switch);
			if (obj is NSPopUpButton popUp)
				foreach (XElement item in e.Descendants("menuItem"))
					popUp.AddItem((string)item.Attribute("title"));
			return obj;
		}

		static void Place(NSObject parent, XElement e, NSObject obj)
		{
			if (e.Attribute("key") != null)
				parent.GetType().GetProperty((string)e.Attribute("key"), Members)?.SetValue(parent, obj);
			else if (parent is NSTableView table && obj is NSTableColumn column)
				table.AddColumn(column);
			else if (parent is NSTabView tabView && obj is NSTabViewItem item)
				tabView.Items.Add(item);
		}

		static void Hook(NSObject holder, Action<NSObject> action)
		{
			// Only controls and toolbar items get an action here. A menu item's action or segue is
			// dropped, while AppKit wires those too.
			if (holder is NSControl control)
				control.Activated += (sender, e) => action(control);
			else if (holder is NSToolbarItem item)
				item.Activated += (sender, e) => action(item);
		}

		// The source controller prepares, then the destination shows in a new window.
		void Perform(NSSceneController source, XElement segue, NSObject sender)
		{
			var destination = (NSViewController)Instantiate(SceneObject((string)segue.Attribute("destination")));
			source.PrepareForSegue(new NSStoryboardSegue((string)segue.Attribute("identifier"), source, destination), sender);
			string kind = (string)segue.Attribute("kind");
			// A sheet or modal segue only records the presenter here. The destination still opens
			// in a window of its own, whereas AppKit attaches a sheet to the source's window.
			if (kind == "sheet" || kind == "modal")
				destination.PresentingViewController = source as NSViewController ?? ((NSWindowController)source).ContentViewController;
			NSWindow.GetWindowWithContentViewController(destination).MakeKeyAndOrderFront(sender);
		}
	}
}
