using System;
using System.Collections.Generic;
using System.Globalization;
using VALTETIA.Languages.Properties;
using Microsoft.Win32;

namespace VALTETIA.Languages
{
	/// <summary>
	/// Language Utilities
	/// </summary>
	public static class LangUtils
	{
		private const string AppRootKey = @"SOFTWARE\Galdevia\VALTETIA";

		/// <summary>
		/// Reg Elements
		/// </summary>
		[Serializable]
		private enum CultureRegistryElement
		{
			/// <summary>
			/// UI Culture
			/// </summary>
			UICulture
		}

		private static object lockObject;
		private static CultureInfo cultureInfo;
		private static readonly CultureInfo[] supportedCultures = new[] { new CultureInfo(@"en"), new CultureInfo(@"de"), new CultureInfo(@"es"), new CultureInfo(@"fr"), new CultureInfo(@"it"), new CultureInfo(@"ja"), new CultureInfo(@"ko"), new CultureInfo(@"pt-BR"), new CultureInfo(@"ru"), new CultureInfo(@"zh-CN") };

		static LangUtils()
		{
			lockObject = new object();
		}

		/// <summary>
		/// Gets the current UI culture.
		/// </summary>
		public static CultureInfo CurrentUICulture
		{
			get
			{
				lock (lockObject)
				{
					// The value is read once and cached; later registry edits are not seen until
					// the setter runs.
					if (cultureInfo == null)
					{
						// Starts from the thread's UI culture, so when the registry key, its value
						// or a matching culture name is missing, that culture is what gets cached
						// and returned.
						cultureInfo = CultureInfo.CurrentUICulture;
						using (RegistryKey appRoot = Registry.CurrentUser.OpenSubKey(AppRootKey))
						{
							if (appRoot != null)
							{
								string cultureName = (string)appRoot.GetValue(CultureRegistryElement.UICulture.ToString());
								if (!string.IsNullOrEmpty(cultureName))
								{
									foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
									{
										// The registry name is compared without regard to case, so
										// "PT-br" still matches "pt-BR"; an unknown name leaves
										// the thread culture in place.
										if (string.Compare(culture.Name, cultureName, true) == 0)
										{
											cultureInfo = CultureInfo.GetCultureInfo(cultureName);
											break;
										}
									}
								}
							}
						}
					}
				}
				return cultureInfo;
			}
			set
			{
				lock (lockObject)
				{
					// A null value is ignored, so the cached culture and the stored registry value
					// both stay as they were.
					if (value != null)
					{
						using (RegistryKey appRoot = Registry.CurrentUser.CreateSubKey(AppRootKey))
						{
							if (appRoot != null)
							{
								// The cache only changes when the key could be opened or created,
								// keeping memory and registry in step.
								cultureInfo = value;
								appRoot.SetValue(CultureRegistryElement.UICulture.ToString(), cultureInfo.Name);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Setups the language pack.
		/// </summary>
		public static void SetupLanguagePack()
		{
			// Reads CurrentUICulture, so the first call may touch the registry.
			Resources.Culture = CurrentUICulture;
		}

		/// <summary>
		/// Gets the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public static string GetString(string key)
		{
			return GetString(key, CurrentUICulture);
		}

		/// <summary>
		/// Gets the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="culture">The culture.</param>
		/// <returns></returns>
		public static string GetString(string key, CultureInfo culture)
		{
			return Resources.ResourceManager.GetString(key, culture);
		}

		/// <summary>
		/// Gets the specified key from all cultures.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns></returns>
		public static IEnumerable<string> GetStringFromAllCultures(string key)
		{
			foreach (CultureInfo culture in supportedCultures)
			{
				string value = GetString(key, culture);
				// Cultures whose lookup gives null or an empty string are skipped, so the result
				// can hold fewer items than supportedCultures.
				if (!string.IsNullOrEmpty(value))
				{
					yield return value;
				}
			}
		}
	}
}
