using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using AppKit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalsaTixMBOXSplitter.Tests
{
	// Starts the program as Main does, with HOME a fresh folder holding Desktop/, drives it by its gestures
	// and reads what it prints.
	static class App
	{
		static readonly StringWriter output = new StringWriter();
		static readonly TextWriter synchronized = TextWriter.Synchronized(output);

		static App()
		{
			// The default covers threads started later, such as a background split. The next line
			// covers this thread, which already exists. With both set, "ddd MMM" gives English
			// names everywhere.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			// The program runs in this process, so what it prints lands in the shared writer.
			Console.SetOut(synchronized);
			// The program's assembly is loaded, so that the storyboard finds its [Register] classes.
			GC.KeepAlive(typeof(MsgViewer.AppDelegate));
			// A stand-in for the desktop's opener, xdg-open: it notes what it is given in $HOME/opened.txt.
			string opener = Path.Combine(Path.GetTempPath(), "mboxsplitter-tests", "bin", "xdg-open");
			Directory.CreateDirectory(Path.GetDirectoryName(opener));
			System.IO.File.WriteAllText(opener, "#!/bin/sh\necho \"$1\" >> \"$HOME/opened.txt\"\n");
			// Without the execute bit the shell would not run the script when the program looks up
			// xdg-open on PATH.
			System.IO.File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
			// Put first, so it is found ahead of any real xdg-open.
			Environment.SetEnvironmentVariable("PATH", Path.GetDirectoryName(opener) + ":" + Environment.GetEnvironmentVariable("PATH"));
		}

		public static string Home { get; private set; }

		// All that the program has printed since it started.
		public static string Output
		{
			// In .NET the synchronized wrapper locks on itself for each write, so this lock keeps
			// a write from landing mid-read.
			get { lock (synchronized) return output.ToString(); }
		}

		public static string Start()
		{
			// Each Start gets a fresh HOME, so no config file, log or opened.txt carries over from
			// an earlier test.
			Home = Path.Combine(Path.GetTempPath(), "mboxsplitter-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(Home, "Desktop"));
			Environment.SetEnvironmentVariable("HOME", Home);
			// Output and Run then count from this launch only.
			lock (synchronized)
				output.GetStringBuilder().Clear();
			return Run(() => { NSApplication.Init(); NSApplication.Launch(); });
		}

		// What the action printed.
		public static string Run(Action action)
		{
			// This relies on the output only growing while the action runs.
			int start = Output.Length;
			action();
			return Output.Substring(start);
		}

		public static string Do(params string[] gestures) => Run(() => Array.ForEach(gestures, Gestures.Do));

		public static string Show() => Do("show");

		// A gesture that opens a panel, and the line that answers it.
		public static string Open(string gesture, string answer)
		{
			// The answer is queued first because the panel takes its line while the gesture runs,
			// with no run loop to wait on.
			Gestures.Answer(answer);
			return Do(gesture);
		}

		public static void WaitFor(Func<bool> condition)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				Assert.True(watch.Elapsed < TimeSpan.FromSeconds(60), "timed out; the program printed:\n" + Output);
				Thread.Sleep(20);
			}
		}

		// Waits until the front window shows the text, and returns what it shows.
		public static string WaitFor(string text)
		{
			string shown = null;
			WaitFor(() => (shown = Show()).Contains(text));
			return shown;
		}

		// Whether the program holds the file open.
		public static bool IsOpen(string path) =>
			Array.Exists(Directory.GetFiles("/proc/self/fd"), fd => new FileInfo(fd).LinkTarget == path);

		public static string File(string name, string text)
		{
			string path = Path.Combine(Home, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			System.IO.File.WriteAllText(path, text);
			return path;
		}

		// An mbox of `count` small messages: From sender{i}@s.example, Subject "Message {i}", 1 March 2022 + i days.
		public static string Mbox(int count, int bodyLines = 1)
		{
			var mbox = new StringBuilder();
			for (int i = 0; i < count; i++)
			{
				DateTime date = new DateTime(2022, 3, 1, 10, 0, 0).AddDays(i);
				mbox.Append($"From sender{i}@s.example {date:ddd MMM} {date.Day,2} {date:HH:mm:ss yyyy}\nFrom: sender{i}@s.example\nTo: to{i % 2}@t.example\n");
				mbox.Append($"Subject: Message {i}\nDate: {date:ddd, d MMM yyyy HH:mm:ss} +0000\n\n");
				for (int line = 0; line < bodyLines; line++)
					mbox.Append($"Body {i} line {line} ........................................................\n");
				// A blank line closes each message, so 25 messages written out by the splitter can
				// equal Mbox(25) byte for byte.
				mbox.Append('\n');
			}
			return mbox.ToString();
		}
	}
}
