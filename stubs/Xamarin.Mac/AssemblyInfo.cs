// Stand-in for Xamarin.Mac: the tests drive and read it as a user would.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TalsaTixMBOXSplitter.Tests")]
