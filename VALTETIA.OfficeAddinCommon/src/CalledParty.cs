using System;
using System.Collections.Generic;

using VALTETIA.Languages.Properties;

namespace VALTETIA.OfficeAddinCommon
{
	/// <summary>
	/// Represents a called party and its telephone numbers.
	/// </summary>
	[Serializable]
	public class CalledParty
	{
		private const int MaxNameDisplay = 30;

		private string Name { get; set; }

		/// <summary>
		/// Gets the name, cut to its first 30 chars followed by "..." when it is longer.
		/// </summary>
		public string DisplayName
		{
			get
			{
				string result = Name;
				// Null and empty names are passed through unchanged; only names longer than 30
				// chars are cut, so a 35-char name shows as its first 30 chars plus "...".
				if (!string.IsNullOrEmpty(Name) && Name.Length > MaxNameDisplay)
				{
					result = string.Format("{0}...", Name.Remove(MaxNameDisplay));
				}
				return result;
			}
		}

		public List<ContactNumber> Contacts { get; private set; }

		public CalledParty(string name)
		{
			// A null or empty name falls back to the localized called-party label, so Name is
			// never empty after construction.
			Name = string.IsNullOrEmpty(name) ? Resources.lblCalledParty : name;
			Contacts = new List<ContactNumber>();
		}

		public CalledParty() : this(string.Empty)
		{
		}

		public void AddNumber(string label, string number)
		{
			// Entries missing either the label or the number are dropped silently rather than
			// raising an error.
			if (!string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(number))
			{
				Contacts.Add(new ContactNumber(label, number));
			}
		}
	  
		public void AddNumber(string number)
		{
			if (!string.IsNullOrEmpty(number))
			{			
					Contacts.Add(new ContactNumber(number));
			}
		}
	
		public override string ToString()
		{
			return DisplayName;
		}
	}
}
