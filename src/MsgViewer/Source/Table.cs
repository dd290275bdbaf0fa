/*
 * Row model for the message list. It holds six display strings and the Aspose MapiMessage the row
 * stands for; the table delegate picks one column's string by the view column's title.
 */
using Aspose.Email.Mapi;

namespace MsgViewer
{
	public class Table
	{
		
		public string FirstColumn { get; set; }="";
		public string SecondColumn { get; set; }="";
		public string ThirdColumn { get; set; }="";
		public string ForthColumn { get; set; }="";
		public string FifthColumn { get; set; }="";
		public string SixthColumn { get; set; }="";

		public Table()
		{
			
		}

		/// <summary>
		/// Holds the parsed message itself, not display text; the seven-argument constructor sets
		/// it from its last parameter.
		/// </summary>
		public MapiMessage EightColumn { get; set; }
		public Table(string FirstColumn, string SecondColumn, string ThirdColumn, string ForthColumn, string FifthColumn, string SixColumn, MapiMessage obj)
		{
			this.FirstColumn = FirstColumn;
			this.SecondColumn = SecondColumn;
			this.ThirdColumn = ThirdColumn;
			this.ForthColumn = ForthColumn;
			this.FifthColumn = FifthColumn;
			this.SixthColumn = SixColumn;
			this.EightColumn = obj;
		}

	}
}
