/*
 * Holds shared add-in constants: the Outlook add-in name, that name joined with the release
 * version, and the names of known Office processes.
 */
using System;
using System.Collections.Generic;
using VALTETIA.Common;

namespace VALTETIA.OfficeAddinCommon
{	
	public static class Constants
	{     
        public const String OutlookAddinName = "VALTETIA.OutlookAddin";

        /// <summary>
        /// Built once when the class is first used: the add-in name, a dot, then
        /// ApplicationData.VersionGaldeviaRelease.
        /// </summary>
        public readonly static String OutlookAddinVersionedName = string.Format("{0}.{1}",
                                                                            OutlookAddinName,
                                                                            ApplicationData.VersionGaldeviaRelease);

		private static List<string> officeProcessList = new List<string>(new[]
		                                                                 	{
                                                                                "OUTLOOK",
                                                                                "WINWORD",
                                                                                "EXCEL",
                                                                                "POWERPNT"
		                                                                 	});

		/// <summary>
		/// Gets a list of already known office processes.
		/// </summary>
		public static List<String> OfficeProcesses
		{
			// Returns the same list instance on every call, so entries a caller adds or removes
			// are seen by all later callers.
			get { return officeProcessList; }
		}
	}
}
