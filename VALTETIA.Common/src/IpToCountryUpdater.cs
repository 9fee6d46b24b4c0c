using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using System.IO;
using Microsoft.Win32;
using System.Net;

using Galdevia.Collaboration.DataGenerators;

namespace VALTETIA.Common
{
    public static class IpToCountryUpdater
    { 
        private static ILog logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        // a global name for the mutex
        private const string MutexId = @"{7A7E211D-FCC4-45A8-9BAC-01EA70CCBF4F}";

        // this is where we read and write the local download parameters.
        private const string AppRootKey = @"SOFTWARE\Galdevia\VALTETIA";
                
        // download can also be controlled from the registry
        private static bool DownloadEnabled
        {
            get
            {
                // start with the default
                bool downloadEnabled = true;

                // read the registry
                using (RegistryKey regUpdateKey = Registry.CurrentUser.CreateSubKey(AppRootKey))
                {
                    bool parsedValue;
                    
                    if (bool.TryParse((string)regUpdateKey.GetValue("DownloadEnabled", bool.TrueString), out parsedValue))
                    {
                        downloadEnabled = parsedValue;
                    }
                }

                // done
                return downloadEnabled;
            }
        }
        // this is the remote address - can be changed in the registry
        private const string DefaultDownloadUrl = "http://software77.net/geo-ip/?DL=2";
        private static string DownloadUrl
        {
            get
            {
                // start with the default
                string usedDownloadUrl = DefaultDownloadUrl;

                // read the registry
                using (RegistryKey regUpdateKey = Registry.CurrentUser.CreateSubKey(AppRootKey))
                {
                    usedDownloadUrl = (string)regUpdateKey.GetValue("DownloadUrl", DefaultDownloadUrl);
                }

                // done
                return usedDownloadUrl;
            }
        }

        // how frequently should the thing update - 28 days (default) can also be changed in the registry.
        private static readonly TimeSpan DefaultLifeTime = new TimeSpan(28, 0, 0, 0, 0);
        private static TimeSpan DownloadLifetime
        {
            get
            {
                // start with the default
                TimeSpan usedLifetime = DefaultLifeTime;

                // read the registry
                using (RegistryKey regUpdateKey = Registry.CurrentUser.CreateSubKey(AppRootKey))
                {
                    string registryLifetime = (string)regUpdateKey.GetValue("DownloadLifetime", string.Empty);
                    
                    TimeSpan parsedValue;
                    if (!string.IsNullOrEmpty(registryLifetime) && TimeSpan.TryParse(registryLifetime, out parsedValue))
                    {
                        usedLifetime = parsedValue;
                    }
                }

                // done
                return usedLifetime;
            }
        }

        // downloads and generated data files are kept in a folder under the user's application data folder.
        private static readonly string UpdateFolder = Path.Combine(SystemUtilities.UserApplicationDataDirectory, DataFiles.IpData);
            
        // this is the current stream that is served up for queries.
        public static Stream CurrentData
        {
            get
            {
                // this is what we return
                Stream returnData = null;

                // make sure the download directory has been created.
                CreateUpdateFolder();

                // do we have newer data to offer up than what we serve at the moment?
                var latest = new DirectoryInfo(UpdateFolder).GetFiles().OrderByDescending(f => f.LastWriteTime);
                
                if ((latest != null) && (latest.Count() > 0))
                {
                    // yes - read the latest version
                    returnData = latest.First().OpenRead();
                }
                else
                {
                    // no - use the original resource that came embedded with the assembly
                    returnData = Assembly.GetExecutingAssembly().GetManifestResourceStream(DataFiles.IpData);
                }
                    
                // done
                return returnData;
            }
        }

        private static void CreateUpdateFolder()
        {
            if (!Directory.Exists(UpdateFolder)) { Directory.CreateDirectory(UpdateFolder); }
        }

        public static void CheckForUpdates()
        {
            if(DownloadEnabled) {
                // work on another thread so as not to block the user
                Thread updateThread = new Thread(() =>
                {
                    using (var updateMutex = new Mutex(false, SystemUtilities.FormatMutexId(MutexId)))
                    {
                        // make sure that downloads are single-threaded
                        try
                        {
                            updateMutex.WaitOne(Timeout.Infinite, false);
                        }
                        catch (AbandonedMutexException ex)
                        {
                            logger.Warn("CheckForUpdates Mutex Failure:", ex);
                        }

                        try
                        {
                            // make sure the update folder is there.
                            CreateUpdateFolder();

                            // do we have newer data to offer up than what we serve at the moment?
                            var latest = new DirectoryInfo(UpdateFolder).GetFiles().OrderByDescending(f => f.LastWriteTime);

                            // is this new enough (i.e., are we past the life time of dropping a download? 
                            bool lifetimeExpired = true;
                            if ((latest != null) && (latest.Count() > 0))
                            {
                                // check the last write 
                                lifetimeExpired = (latest.First().LastWriteTimeUtc.Add(DownloadLifetime) < DateTime.UtcNow);
                            }

                            // if we don't have any files, or our newest file is older than the our lifetime rule, try and download a new one.
                            if (lifetimeExpired)
                            {                            
                                if (!DownloadAndGenerate())
                                {
                                    // if we failed, note it in our log - but there's nothing to do for now as we always have a file. 
                                    logger.Error("Failed to download and generate new IP to Country data file.");
                                }
                            }
                        }
                        finally
                        {
                            updateMutex.ReleaseMutex();
                        }
                    }
                });
                // a background thread, so that it does not keep the application from exiting
                updateThread.IsBackground = true;

                // start the update thread
                try
                {
                    updateThread.Start();
                }
                catch (ThreadStateException ex)
                {
                    logger.Error("Failed to start data update.", ex);
                }
                catch (OutOfMemoryException ex)
                {
                    logger.Error("Failed to start data update.", ex);
                }
            }
            else
            {
                logger.Debug("Download is disabled. Not checking for updates.");
            }
        }
       
        private static bool DownloadAndGenerate()
        {
            // our return value
            bool status = false;

            try
            {
                // set this to manual reset to allow awaiting the async buffer operation.
                ManualResetEvent downloadEvent = new ManualResetEvent(false);

                // we need to keep hold of the result so we can check it for download errors.
                AsyncCompletedEventArgs downloadResult = null;

                //   share our temporary folder names for this processing path        
                string downloadFolder = Path.Combine(UpdateFolder, Guid.NewGuid().ToString());
                string downloadFile = Path.Combine(downloadFolder, Guid.NewGuid().ToString());

                // make sure the download directory has been created.
                if (!Directory.Exists(downloadFolder)) Directory.CreateDirectory(downloadFolder);
                
                try
                {
                // download the file that contains the raw data
                using (WebClient client = new WebClient())
                {
                    // set up a reasonably sensible logging of the download status
                    Uri locatorUri = new Uri(DownloadUrl);

                    client.DownloadFileCompleted += new AsyncCompletedEventHandler((s,e) =>
                    {
                        logger.Info("Download complete : " + locatorUri);

                        // persist the result, because we haven't checked the download has been successful
                        downloadResult = e;

                        // release the waiting thread - we're done.
                        downloadEvent.Set();
                    });

                    client.DownloadProgressChanged += new DownloadProgressChangedEventHandler((s, e) =>
                    {
                        logger.Debug(String.Format("{0}    downloaded {1} of {2} bytes. {3} % complete...", (string)e.UserState, e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage));
                    });

                    // set the ball rolling - async, so we are responsive and interruptible
                    logger.Info("Starting download from : " + locatorUri);

                    // this is where we download to (1:downloadFile), but we wait our turn before we update the local CSV file. 
                    client.DownloadFileAsync(locatorUri, downloadFile);
                }

                // wait around - this is a background thread - so we can wait here. 
                downloadEvent.WaitOne();

                // check the download - download errors cascade rather than logging twice.
                if ((downloadResult != null) && (downloadResult.Error != null)) throw downloadResult.Error;

                // as we now have a .zip file, unzip it               
                using (ZipStorer zip = ZipStorer.Open(downloadFile, FileAccess.Read))
                {
                // the zip should have only one file in it, so save the first one out
                // read the whole zip contents
                List<ZipStorer.ZipFileEntry> directory = zip.ReadCentralDir();

                if (directory.Count == 1)
                {
                    // save the first file out
                    ZipStorer.ZipFileEntry zipped = directory[0];
                    string extractedFile = Path.Combine(downloadFolder, Path.GetFileName(zipped.FilenameInZip));
                    zip.ExtractFile(zipped, extractedFile);

                    // our local source filename is now this file ...
                    using (FileStream csv = new FileStream(extractedFile, FileMode.Open))
                    {
                        // and our output file name is ...
                        var dataFile = Path.Combine(UpdateFolder, Guid.NewGuid().ToString());

                    // generate a smaller file of content and write it 
                    IpToCountryGenerator.GenerateDataFile(csv, dataFile);

                    // all good
                    status = true;
                    }
                }
                else
                {
                    // this is unexpected
                    logger.Error("Unexpected number of files found in the downloaded zip:" + directory.Count);
                }
            }
                }
                finally
                {
                // whether or not download and unzip went well, clean our temporary folder and whatever's left.
                if (Directory.Exists(downloadFolder)) Directory.Delete(downloadFolder, true);
                }
        }
            catch (Exception ex)
            {
                logger.Error("Download and update failure.", ex);
            }

            // done
            return status;
        }
    }
}
