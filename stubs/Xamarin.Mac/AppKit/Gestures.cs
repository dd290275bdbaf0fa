// Stand-in for the AppKit run loop (macOS only, served by no registry): reads one gesture a line,
// runs the work queued for the main thread between gestures, and prints windows on `show`.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Foundation;

namespace AppKit
{
	public static class Gestures
	{
		static readonly object EndOfInput = new object();
		static BlockingCollection<object> events = new BlockingCollection<object>();
		static bool running;

		internal static void Reset()
		{
			events = new BlockingCollection<object>();
			running = false;
		}

		// Work for the main thread: queued while the run loop runs, else run at once.
		internal static void Post(Action action)
		{
			if (running)
				events.Add(action);
			else
				action();
		}

		// The next input line, for a panel; where no run loop runs, what Answer gave it, or null.
		public static void Answer(string line) => events.Add(line);

		internal static string NextLine()
		{
			object e;
			while (running ? (e = events.Take()) != null : events.TryTake(out e))
			{
				if (e is Action action)
					action();
				else if (e == EndOfInput)
				{
					events.Add(EndOfInput);
					return null;
				}
				else
					return (string)e;
			}
			return null;
		}

		/// <summary>
		/// Where NSApplication.Run would run the Cocoa event loop, this loop takes one gesture per
		/// input line, read on a background thread, and terminates the application once the input
		/// ends.
		/// </summary>
		public static void Run(TextReader input)
		{
			running = true;
			new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
					events.Add(line);
				events.Add(EndOfInput);
			}) { IsBackground = true }.Start();

			NSApplication app = NSApplication.SharedApplication;
			while (!app.Terminated)
			{
				object e = events.Take();
				if (e is Action action)
					action();
				else if (e is string line)
					Do(line);
				else
				{
					app.Terminate(app);
					break;
				}
			}
		}

		public static void Do(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 3);
			NSApplication app = NSApplication.SharedApplication;
			NSWindow window = app.Visible.LastOrDefault();
			switch (words[0])
			{
				case "":
					return;
				case "quit":
					app.Terminate(app);
					return;
				case "show":
					Show(window);
					return;
				case "close":
					Click(window.StandardWindowButton(NSWindowButton.CloseButton), "close");
					return;
			}
			NSObject element = words.Length > 1 ? window?.Elements.FirstOrDefault(e => e.Key == words[1]).Value : null;
			if (element == null)
			{
				Console.WriteLine($"no {(words.Length > 1 ? words[1] : "id")} in the front window");
				return;
			}
			string arg = words.Length > 2 ? words[2] : "";
			switch (words[0])
			{
				case "click":
					Click(element, words[1]);
					break;
				case "type":
					((NSControl)element).StringValue = arg;
					break;
				case "pick":
					((NSPopUpButton)element).SelectItem(int.Parse(arg));
					break;
				// In AppKit, ClickedRow is read-only and set by the mouse; here it is assigned and
				// the action is sent, to act as a click on that row.
				case "row":
					((NSTableView)element).ClickedRow = int.Parse(arg);
					((NSTableView)element).SendAction();
					break;
				case "check":
					var outline = (NSOutlineView)element;
					NSView cell = outline.ViewFor(outline.Columns[0], int.Parse(arg));
					cell.Subviews.OfType<NSButton>().First().PerformClick(cell);
					break;
				case "expand":
					((NSOutlineView)element).ToggleItem(((NSOutlineView)element).ItemAtRow(int.Parse(arg)));
					break;
				default:
					Console.WriteLine("unknown gesture: " + words[0]);
					break;
			}
		}

		static void Click(NSObject element, string id)
		{
			if (element is NSButton button && button.Enabled && !button.Hidden)
				button.PerformClick(button);
			else if (element is NSToolbarItem item && item.Enabled)
				item.SendAction();
			else
				Console.WriteLine(id + " can't be clicked: it is disabled, hidden or not a button");
		}

		static string Enabled(bool enabled) => enabled ? "enabled" : "disabled";

		static string Box(NSCellStateValue state) => state == NSCellStateValue.On ? "[x]" : state == NSCellStateValue.Mixed ? "[-]" : "[ ]";

		static string Text(NSView view) =>
			view is NSTextField field ? field.StringValue
			: view is NSTableCellView cell ? cell.TextField?.StringValue ?? cell.ImageView?.Image?.Name ?? ""
			: "";

		static void Show(NSWindow window)
		{
			Console.WriteLine("window: " + window.Title);
			foreach (var e in window.Elements)
			{
				string id = e.Key + ": ";
				switch (e.Value)
				{
					case NSOutlineView outline:
						Console.WriteLine(id);
						for (int row = 0; row < outline.RowCount; row++)
						{
							var cell = (NSTableCellView)outline.ViewFor(outline.Columns[0], row);
							NSButton box = cell.Subviews.OfType<NSButton>().FirstOrDefault();
							Console.WriteLine(new string(' ', 2 * outline.Rows[row].Value + 2) + (box == null ? "" : Box(box.State) + " ") + cell.TextField?.StringValue);
						}
						break;
					case NSTableView table:
						Console.WriteLine(id + string.Join(" | ", table.Columns.Select(c => c.Title)));
						for (int row = 0; row < table.RowCount; row++)
							Console.WriteLine("  " + string.Join(" | ", table.Columns.Select(c => Text(table.ViewFor(c, row)))));
						break;
					case NSPopUpButton popUp:
						Console.WriteLine(id + popUp.Items[(int)popUp.IndexOfSelectedItem] + ", " + Enabled(popUp.Enabled));
						break;
					case NSButton button:
						Console.WriteLine(id + Enabled(button.Enabled) + (button.IsCheckbox ? ", " + Box(button.State) : "") + (button.Hidden ? ", hidden" : ""));
						break;
					case NSControl control:
						Console.WriteLine(id + control.StringValue);
						break;
					case NSToolbarItem item:
						Console.WriteLine(id + Enabled(item.Enabled));
						break;
					case NSTabView tabView:
						Console.WriteLine(id + tabView.Selected?.Label);
						break;
					case NSProgressIndicator progress:
						Console.WriteLine(id + (progress.Busy ? "busy" : "idle"));
						break;
					case NSTextView textView:
						Console.WriteLine(id + textView.TextStorage.MutableString.ToString().Replace("\n", "\n    "));
						break;
				}
			}
		}
	}
}
