using System;
using System.ComponentModel;
using VALTETIA.Languages.Properties;

namespace VALTETIA.Languages
{
	/// <summary>
	/// Language description attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public sealed class LangDescriptionAttribute : DescriptionAttribute
	{
		private bool replaced;

		/// <summary>
		/// Initializes a new instance of the <see cref="LangDescriptionAttribute"/> class.
		/// </summary>
		/// <param name="description">The description.</param>
		public LangDescriptionAttribute(string description)
			: base(description)
		{
		}

		/// <summary>
		/// Gets the description stored in this attribute.
		/// </summary>
		public override string Description
		{
			get
			{
				if (!this.replaced)
				{
					// The stored text is treated as a resource key and swapped once for its
					// translation in Resources.Culture; a missing key makes the description null.
					this.DescriptionValue = Resources.ResourceManager.GetString(base.Description);
					// Set after the swap so later reads keep the translated text.
					this.replaced = true;
				}
				return base.Description;
			}
		}
	}
}
