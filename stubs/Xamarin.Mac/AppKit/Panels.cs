// Stand-in for Xamarin.Mac's NSAlert and NSOpenPanel (macOS only, served by no registry): on the terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
	public enum NSAlertStyle { Warning = 0, Informational = 1, Critical = 2 }

	public class NSAlert : NSObject
	{
		readonly List<string> buttons = new List<string>();

		public NSAlertStyle AlertStyle { get; set; }
		public string MessageText { get; set; }
		public string InformativeText { get; set; }
		public NSImage Icon { get; set; }

		public void AddButton(string title) => buttons.Add(title);

		// Answers with the first button, as the Return key does.
		public nint RunModal()
		{
			Console.WriteLine($"alert ({AlertStyle}): {MessageText} | {InformativeText} [{(buttons.Count > 0 ? string.Join("|", buttons) : "OK")}]");
			return 1000;
		}
	}

	public class NSOpenPanel : NSObject
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel();

		public bool CanChooseFiles { get; set; }
		public bool CanChooseDirectories { get; set; }
		public bool AllowsMultipleSelection { get; set; }
		public NSUrl[] Urls { get; private set; } = new NSUrl[0];

		// Takes the next input line: paths separated by ';', or an empty line for Cancel.
		public nint RunModal()
		{
			Console.WriteLine("open panel:");
			string line = Gestures.NextLine();
			if (string.IsNullOrWhiteSpace(line))
				return 0;
			Urls = line.Split(';').Select(p => new NSUrl(Path.GetFullPath(p.Trim()))).ToArray();
			return 1;
		}
	}
}
