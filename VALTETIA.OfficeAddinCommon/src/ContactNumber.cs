using System;

using VALTETIA.Languages.Properties;

namespace VALTETIA.OfficeAddinCommon
{
	[Serializable]
	public class ContactNumber
	{
		private const String UriPrefix = "tel:";

		/// <summary>
		/// Gets URI for dialing.
		/// Return always in format "tel:number".
		/// </summary>
		public String Uri { get; private set; }

        /// <summary>
        /// Text used to display the contact number in a UI control.
        /// </summary>
        private String displayString;

		/// <summary>
		/// Prefered constructor.
		/// </summary>
		public ContactNumber(String label, String number)
		{
			Uri = FormatNumber(number);
            displayString = DisplayString(Uri, label);				
		}

		/// <summary>
		/// Constructor without label. 
		/// </summary>
		public ContactNumber(String number)
		{
			Uri = FormatNumber(number);
			displayString = DisplayString(Uri);				
		}

		public override String ToString()
		{
			return displayString;
		}

		private static String FormatNumber(String number)
		{
			// Throws on a null number; a number already starting with "tel:" is kept as is so the
			// prefix is never doubled.
			if (!number.StartsWith(UriPrefix))
			{
				return UriPrefix + number;
			}
			return number;
		}

        /// <summary>
        /// Strips URI prefix from the string and adds label(if present).
        /// </summary>
        private static String DisplayString(String uri, string label = null)
        {
            String result = uri;
            // get the rest without prefix
            result = result.StartsWith(UriPrefix) ? result.Substring(UriPrefix.Length) : result;
            // get the part before the comma (if any)
            if (result.Contains(","))
            {
                // Only the text before the first comma is shown, e.g. "tel:5551234,,9876#"
                // displays as "5551234"; the dial URI keeps the full string.
                result = result.Split(new[] {","}, StringSplitOptions.None)[0];
            }

            if (!string.IsNullOrEmpty(label))
            {
                // The label and number are placed according to the localized display format
                // resource.
                result = string.Format(Resources.contactNumberDisplayFormat, label, result);
            }

            return result;
        }

	}
}
