using System;
using System.Collections.Generic;

namespace MsgViewer
{
	/// <summary>
	/// Every field is static and writable, so one value is shared by the whole process. That
	/// includes the UI and any filter thread.
	/// </summary>
	public class Constants
	{


		/// <summary>
		/// Used for the config folder under the home folder and for both desktop log paths, so
		/// changing it moves all three.
		/// </summary>
		public static string PRODUCTNAMEDIR = "MBOXSplitter";
		public static string WEBSITE = "https://www.vendor.example";
		public static string HELPURL = "https://www.vendor.example/mbox/splitter/";
		public static string SUPPORTURL = "https://www.vendor.example/support.html";
		public static string BUYURL = "https://www.vendor.example/mbox/splitter/";

		public static string PRODUCTNAMEFORIMAGE1 = "TalsaTix MBOX Splitter";
		public static string ABOUTUS_VERSION = "TalsaTix MBOX Splitter Version 1.0.3";
		public static string ABOUTUS_COPYRIGHT = "Copyright (C) 2022 TalsaTix";

		/// <summary>
		/// Read from the folder built from PRODUCTNAMEDIR under the user's home folder, one
		/// encrypted entry per line.
		/// </summary>
		public static string CONFIGFILE = "Config.plist";
		/// <summary>
		/// Passed to the decrypt call for every config file line.
		/// </summary>
		public static string ENC_DEC_KEY = "<ENC_DEC_KEY>";

		public static string STANDARD_PRODUCTNAME = "TalsaTix MBOX Splitter v1.0.3";
		/// <summary>
		/// The "(Demo)" text is what WindowController looks for in the window title before wiring
		/// the activation callback.
		/// </summary>
		public static string PRODUCTNAMEDEMO = "TalsaTix MBOX Splitter v1.0.3 (Demo)";

		public static int HASHCODE1 = 795;

		/**
		* holds the value of the flag used to check issue scope.
		*/
		public static int flag = 0;


		/**
		* holds the value of the first condition check box.
		*/
		public static int Check1 = 0;

		/**
		 * holds the value of the second condition check box.
		 */
		public static int Check2 = 0;

		/**
		 * holds the value of the third condition check box.
		 */
		public static int Check3 = 0;

		/**
		 * holds the value of the fourth condition check box.
		 */
		public static int Check4 = 0;

		/**
		 * holds the value of the fifth condition check box.
		 */
		public static int Check5 = 0;

		/**
		 * holds the value of the sixth condition check box.
		 */
		public static int Check6 = 0;

		/**
		* holds the value of the sixth and first condition check box.
		*/
		public static int Check61 = 0;

		/**
		 * holds the value of the sixth and second condition check box.
		 */
		public static int Check62 = 0;

		/**
		 * holds the value of the 62 first condition check box.
		 */
		public static int Check621 = 0;

		/**
		 * holds the value of the 62 second condition check box.
		 */
		public static int Check622 = 0;

		/**
		 * holds the value of the 62 third condition check box.
		 */
		public static int Check623 = 0;

		/**
		 * holds the value of the 62 fourth condition check box.
		 */
		public static int Check624 = 0;

		/**
		 * holds the value of the sixth and third condition check box.
		 */
		public static int Check63 = 0;

		/**
		 * holds the name of the extention text to be searched.
		 */
		public static string Check1Text = "";

		/**
		 * holds the value of the Attachment extention text.
		 */
		public static string Check2Text = "";

		/**
		 * holds the value of the first To text.
		 */
		public static string Check3Text = "";

		/**
		 * holds the value of the size of the Email Message.
		 */
		public static int Check4Size = 0;

		/**
		 * holds the double value of the Email Message size.
		 */
		public static double Check4SizeDouble = 0;

		/**
		 * holds the value of the type of unit used for the Email Message size.
		 */
		public static int Check4SizeType = 0;

		/**
		 * holds the value of the size of the Attachment.
		 */
		public static int Check63SizeAtt1 = 0;

		/**
		 * holds the double value of the Attachment size.
		 */
		public static double Check63SizeDoubleAtt1 = 0;

		/**
		 * holds the value of the type of unit used for the Attachment size.
		 */
		public static int Check63SizeTypeAtt1 = 0;

		/**
		 * holds the value of the size of the Attachment.
		 */
		public static int Check63SizeAtt2 = 0;

		/**
		 * holds the double value of the Attachment size.
		 */
		public static double Check63SizeDoubleAtt2 = 0;

		/**
		 * holds the value of the type of unit used for the Attachment size.
		 */
		public static int Check63SizeTypeAtt2 = 0;

		/**
		 * holds the value of the type of unit used for the Email Message size.
		 */
		public static int sizeType = 0;

		/**
		 * holds the value of the boolean for the extention text box.
		 */
		public static bool filterCheck = false;

		/**
		 * holds the value of the boolean for the Attachment extention text box.
		 */
		public static bool filterCheckAtt1 = false;

		/**
		 * holds the value of the boolean for the second Attachment extention text box.
		 */
		public static bool filterCheckAtt2 = false;

		/*
		* holds the path selected by the user for storing the filtered items
		*/
		public static string savingDestPath = "";

		/*
		* holds the value of the tooltip text for the attachment check box.
		*/
		public static string Att_HELP = "User can use this check box to enter any other file extensions. eg- \".txt\" or \".csv\". User can also specify multiple extension seperated by comma. eg- \".gif,.png,.jpg\"";
		/*
		* holds the value of the tooltip text for the To check box.
		*/
		public static string To_HELP = "User can specify multiple recipients email address seperated by coma. eg- \"test1@test1.example, test2@test2.example\"";

		/// <summary>
		/// Both stay DateTime.MinValue until assigned.
		/// </summary>
		public static DateTime Check3SD;
		public static DateTime Check3ED;

		/// <summary>
		/// Static, so entries persist from one use to the next until something clears the list.
		/// </summary>
		public static List<string> extList = new List<string>();//Holds the list of attachment extensions entered in the textbox

		public static List<string> ToList = new List<string>();//Holds the list of recipients address entered in the textbox
		public static string extStr = "";

		/**
		 	* holds the value of the bScanThread. if it is true, the filter thread has to be stoped
		 */
		public static bool bScanThread = false;
	}
}
