/*
 * Appends lines to two text logs on the desktop, opening and closing the file on each call.
 * WriteLog writes the message as given to SavingLog.txt under a fixed subfolder; WriteErrorLog
 * prefixes the local time and writes to a file named from PRODUCTNAMEDIR followed directly by
 * ErrorLog.txt. Both return false instead of throwing.
 */
using System;
using System.IO;

namespace MsgViewer
{
	public class Log
	{
		public Log()
		{}

		public static bool WriteLog(string strMessage)
		{
			try
			{
				string Specialfolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				string path_name = Specialfolder + "/TalsaTix/" + Constants.PRODUCTNAMEDIR + "/SavingLog.txt";
				// FileMode.Append creates a missing file but not a missing folder, so an absent
				// folder makes the call return false.
				FileStream fs = new FileStream(path_name, FileMode.Append, FileAccess.Write);
				StreamWriter m_streamWriter = new StreamWriter(fs);
				m_streamWriter.WriteLine(strMessage);
				m_streamWriter.Close();
				fs.Close();
				return true;
			}
			catch (Exception )
			{
				return false;
			}
		}

		public static bool WriteErrorLog(string strMessage)
		{
			try
			{
				string Specialfolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				string path_name = Specialfolder + "/" + Constants.PRODUCTNAMEDIR + "ErrorLog.txt";
				FileStream fs = new FileStream(path_name, FileMode.Append, FileAccess.Write);
				StreamWriter m_streamWriter = new StreamWriter(fs);
				m_streamWriter.WriteLine(DateTime.Now.ToString() + " " + strMessage);
				m_streamWriter.Close();
				fs.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
