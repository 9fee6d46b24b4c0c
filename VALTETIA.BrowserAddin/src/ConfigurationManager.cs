using System;
using VALTETIA.Common;
using VALTETIA.CustomConfiguration;
using VALTETIA.Languages;
using Microsoft.Win32;
using VALTETIA.Logging;
using System.Threading;
using SHDocVw;

namespace VALTETIA.BrowserAddin
{
	/* Application level data that is different per user and cached copies of bits that are unlikely to change often
	* that would result in too many register I/O operations that impact perfomance
	*/
	public sealed class ConfigurationManager: IApplicationConfiguration
	{
		public delegate void ConfigurationUpdatedEventHandler(object sender, BrowserConfiguration e);

		private static ConfigurationManager instance = null;
		private static object instLock = new object();

		/* We use a singleton to help with synchronization and read caching */
		public static ConfigurationManager Instance
		{
			get
			{
				if (instance == null)
				{
					lock (instLock)
					{
						if (instance == null)
						{
							instance = new ConfigurationManager();
						}
					}
				}
				return instance;
			}
		}

		private const string InternetExplorerKey = "SOFTWARE\\Microsoft\\Internet Explorer";

		/* All values should be strings - KEEP ASCII VALUES SORTED */
		private enum RegistryElement
		{
			Enabled,
			Cache,
		}

		//If we add additional entries into the current user key, put them in an ASCII ordered list

		/* These values are user specific: all values should be strings - KEEP ASCII VALUES SORTED */
		private enum UserRegistryKey
		{
			BlockedHost,
			Css,
			IsoOverrideHost,
		}

		private ReaderWriterLockSlim configLock = new ReaderWriterLockSlim();

		private RegistryKey currentUserKey;
		private RegistryKey localMachineKey;

		private ConfigurationManager()
		{
			/* Create the key if it does not exist */
			currentUserKey = Registry.CurrentUser.CreateSubKey(ApplicationData.BrowserAddin.UserRegistry);

			localMachineKey = Registry.LocalMachine.OpenSubKey(ApplicationData.BrowserAddin.Registry);

			try
			{
				ApplicationConfiguration.RegisterConfiguration(this);
			}				
			catch (Exception) 
			{ 
				/* Swallow this exception - don't do anything with it -  if there are any errors, we can always
				 * instance the class and it should work ok - The major failure  we see will be that the CR doesn't 
				 * see config updates, but then again, its not a huge deal because we can get them the next time machines
				 * restart */
			}
		}

		/* Part of the IApplicationConfiguration interface */
		#region IApplicationConfiguration Members

		public string ApplicationConfigurationKey
		{
			get { return ApplicationData.BrowserAddin.Registry; }
		}

		public string ApplicationUserDataKey
		{
			get { return ApplicationData.BrowserAddin.UserRegistry; }
		}

		#endregion IApplicationConfiguration Members

		#region Configurable data, and its get/set wrappers

		public string InstallDirectory
		{
			get
			{
				return (string) localMachineKey.GetValue(ApplicationData.RegistryElement.InstallDirectory.ToString(), String.Empty);
			}
			set
			{
				using (RegistryKey rootKey = Registry.LocalMachine.CreateSubKey(ApplicationData.BrowserAddin.Registry))
				{
					rootKey.SetValue(ApplicationData.RegistryElement.InstallDirectory.ToString(), value);
				}
                ConfigureLogger();
			}
		}

		/// <summary>
		/// Gets the Internet Explorer major version as indicated by the registry value under KEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Internet Explorer
		/// Value is major, minor, build, revision - all are ints - e.g. 8.0.6001.18702
		/// </summary>
		public uint IEVersion
		{
			get
			{
				using (RegistryKey ieKey = Registry.LocalMachine.OpenSubKey(InternetExplorerKey))
				{
					string version = (string)ieKey.GetValue("Version");
					return uint.Parse(version.Split('.')[0]);
				}
			}
		}

		public bool Enabled
		{
			get
			{
				return bool.Parse((string) currentUserKey.GetValue(RegistryElement.Enabled.ToString(), bool.TrueString));
			}
			set
			{
				currentUserKey.SetValue(RegistryElement.Enabled.ToString(), value);
			}
		}

		#endregion

		public BlockedConfiguration Blocked
		{
			get
			{
				return new BlockedConfiguration(currentUserKey.CreateSubKey(UserRegistryKey.BlockedHost.ToString()));
			}
			set
			{
				if (value != null)
				{
					value.PersistData(currentUserKey.CreateSubKey(UserRegistryKey.BlockedHost.ToString()));
				}
			}
		}

		public CssConfiguration Css
		{
			get
			{
				return new CssConfiguration(currentUserKey.CreateSubKey(UserRegistryKey.Css.ToString()));
			}
			set
			{
				if (value != null)
				{
					value.PersistData(currentUserKey.CreateSubKey(UserRegistryKey.Css.ToString()));
				}
			}
		}

		public IsoConfiguration IsoOverride
		{
			get
			{
				return new IsoConfiguration(currentUserKey.CreateSubKey(UserRegistryKey.IsoOverrideHost.ToString()));
			}
			set
			{
				if (value != null)
				{
					value.PersistData(currentUserKey.CreateSubKey(UserRegistryKey.IsoOverrideHost.ToString()));
				}
			}
		}

		public void ConfigureLogger()
		{
		    Logger.ConfigureLogging(InstallDirectory, "Browser Add-in");
		}

		public event ConfigurationUpdatedEventHandler ConfigurationUpdated;

		public BrowserConfiguration Configuration
		{
			get
			{
				BrowserConfiguration retVal = null;
				configLock.EnterReadLock();
				try
				{
					retVal = new BrowserConfiguration(this);
				}
				finally
				{
					configLock.ExitReadLock();
				}
				return retVal;
			}
		}

		/// <summary>
		/// Forces an update to happen without changes to registry - e.g. when Dispatcher restarts
		/// </summary>
		public void UpdateConfiguration()
		{
			FireConfigurationUpdated();
		}

		public void UpdateConfiguration(BrowserConfiguration newConfig)
		{
			configLock.EnterWriteLock();
			try
			{
				/* Configuration is stored in different keys so if one set operation fails for whatever reason
				 * there is inconsistency that gets persisted.  Update in the reverse order related to Applet so
				 * if the registry persistent data gets corrupt for what ever reason, the Applet is always enabled
				 * in the worst case
				 */
				this.Enabled = newConfig.Enabled;
				this.Css = newConfig.Css;
				this.IsoOverride = newConfig.IsoOverride;
				this.Blocked = newConfig.Blocked;
			}
			finally
			{
				configLock.ExitWriteLock();
			}
			FireConfigurationUpdated();
		}

		#region private implementation methods

		private void FireConfigurationUpdated()
		{
			if (ConfigurationUpdated != null)
			{
				ConfigurationUpdated(this, this.Configuration);
			}
		}
		#endregion
	}
}
