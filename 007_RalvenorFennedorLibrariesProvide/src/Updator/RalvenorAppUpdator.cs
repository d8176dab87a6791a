/*
 * Looks up the running application in a remote XML update list, fetches an optional change-log
 * text, shows a version comparison dialog, and downloads the update file behind a progress window.
 * A caller first runs one of the ProcessUpdateInfo variants, which fills NewVersion, UpdateUri and
 * the change text. CompareToNewVersion and Download then read that state. The name looked up in
 * the list is built from the entry assembly's product and file version plus license values. A
 * single WebClient field holds the most recently created client, so CancelUpdater and Dispose act
 * on that one.
 */
using Caliburn.Micro;
using Ralvenor.Fennedor.Libraries.Providers.License;
using Ralvenor.Fennedor.Libraries.Providers.Updator.ViewModels;
using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.IO;
using System.Threading.Tasks;

namespace Ralvenor.Fennedor.Libraries.Providers.Updator
{
    public class RalvenorAppUpdator : IDisposable
    {
        public const string ConstWebInfoUrl = "http://www.appvendor.example";
        public const string ConstUpdateInfoUrl = "https://appvendor.example/uploads/media/app-update-info.xml";
        public const string ConstProductUpdateInfoUrl = "https://appvendor.example/uploads/media/updates/";

        public delegate void ApplicationCloseDelegate();

        /// <summary>
        /// Guards Download against a second concurrent call. It is set before the await and cleared
        /// in finally, so a second call made while the first is awaiting returns an empty string.
        /// </summary>
        private bool downloadRunning;
        private System.Version newVersion;
        private Uri updateUri;
        /// <summary>
        /// Matched against the name attribute of app elements with a case-sensitive comparison. The
        /// lowercasing in ProcessUpdateInfoDefault and the uppercase prefix in
        /// ProcessUpdateInfo(string) therefore have to agree with the spelling in the list.
        /// </summary>
        private string applicationName = "";
        /// <summary>
        /// URL of the XML list that ProcessUpdateInfo() reads. It stays empty until one of the
        /// overloads that set it has run.
        /// </summary>
        private string applicationXmlUrl = "";
        private string updateFileName = "";
        private string updateSavePath = "";
        private string changeHistFile;
        /// <summary>
        /// Change-log text shown in the version dialog. It stays empty, or keeps its last value,
        /// when a change-log download fails.
        /// </summary>
        private string _ChangeInfoTxt = "";
        private string errorMessage;
        private WebClient webClient;

        #region Properties
        public Version NewVersion
        {
            get { return this.newVersion; }
            set { this.newVersion = value; }
        }
        public Uri UpdateUri
        {
            get { return this.updateUri; }
            set { this.updateUri = value; }
        }
        public string ChangeHistFile
        {
            get { return this.changeHistFile; }
            set { this.changeHistFile = value; }
        }
        public string ErrorMessage
        {
            get { return this.errorMessage; }
            set { this.errorMessage = value; }
        }
        #endregion



        #region Services

        private Caliburn.Micro.IWindowManager _WindowManager;

        public RalvenorAppUpdator(Caliburn.Micro.IWindowManager windowManager)
        {
            _WindowManager = windowManager;
        }


        public void OpenWeb()
        {
            // UseShellExecute lets the shell open the URL in the default browser rather than
            // treating the URL as an executable.
            Process.Start(new ProcessStartInfo(ConstWebInfoUrl) { UseShellExecute = true });
        }

        public bool ProcessUpdateInfoDefault(RalvenorLicenseRunTime license)
        {
            return ProcessUpdateInfoDefault(license, true);
        }
        /// <summary>
        /// Builds both the per-product list URL and the lookup name from the entry assembly's
        /// AssemblyProduct and AssemblyFileVersion attributes, then runs the lookup. Both
        /// attributes and the license value must be present.
        /// </summary>
        public bool ProcessUpdateInfoDefault(RalvenorLicenseRunTime license, bool includeCompanyName)
        {
            Assembly assembly = Assembly.GetEntryAssembly();
            AssemblyName name = assembly.GetName();
            AssemblyFileVersionAttribute att = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyFileVersionAttribute));
            AssemblyProductAttribute att2 = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));

            // The product name is lowercased with spaces turned into hyphens, e.g. "My Tool" reads
            // ConstProductUpdateInfoUrl + "my-tool.xml".
            applicationXmlUrl = ConstProductUpdateInfoUrl + att2.Product.Replace(" ", "-").ToLower() + ".xml";
            if (includeCompanyName)
            {
                applicationName = string.Format("ralvenor-{0}-{1}-{2}({3})", att2.Product, att.Version.ToString(), license.LicenseValue.Functionality, license.LicenseValue.Company).ToLower();
            }
            else
            {
                applicationName = string.Format("ralvenor-{0}-{1}-{2}", att2.Product, att.Version.ToString(), license.LicenseValue.Functionality).ToLower();
            }

            return ProcessUpdateInfo();
        }

        /// <summary>
        /// Uses the shared list at ConstUpdateInfoUrl and the caller's name behind a fixed
        /// uppercase prefix, without lowercasing.
        /// </summary>
        public bool ProcessUpdateInfo(string appName)
        {
            applicationXmlUrl = ConstUpdateInfoUrl;
            applicationName = "RALVENOR-" + appName;
            return ProcessUpdateInfo();
        }

        public bool ProcessUpdateInfo()
        {
            bool found = false;

            HttpWebRequest httpWReq = (HttpWebRequest)WebRequest.Create(applicationXmlUrl);
            // Five-second timeout for the request. Network and HTTP failures reach the caller,
            // while finally still closes the reader and the response.
            httpWReq.Timeout = 5000;

            HttpWebResponse httpWResp = null;
            XmlTextReader reader = null;
            try
            {
                httpWResp = (HttpWebResponse)httpWReq.GetResponse();
                reader = new XmlTextReader(httpWResp.GetResponseStream());
                // A null resolver keeps the reader from fetching external DTDs or entities
                // referenced by the downloaded XML.
                reader.XmlResolver = null;
                reader.MoveToContent();

                //Reading the xml
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "applications")
                {
                    // Walks the nodes in document order and stops at the first app element whose
                    // name attribute equals applicationName. Its url and version attributes must
                    // parse, or the Uri and Version constructors throw.
                    while (reader.Read() && !found)
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "app" && reader.GetAttribute("name") == applicationName)
                        {
                            found = true;
                            this.UpdateUri = new Uri(reader.GetAttribute("url"));
                            this.NewVersion = new Version(reader.GetAttribute("version"));
                            this.ChangeHistFile = reader.GetAttribute("hist");
                        }
                    }

                    // Wenn nicht gefunden dann initialname ohne CompanyNameName wiederholen
                    if (!found)
                    {
                        // Only names ending in a bracketed company part change here, so the retry
                        // happens only for the company variant of ProcessUpdateInfoDefault.
                        string initialAppName = RemmoveCompanyNameFromApplicationName(this.applicationName);

                        if (initialAppName != this.applicationName)
                        {
                            this.applicationName = initialAppName;

                            // The reader is forward-only and already past the list, so the list is
                            // requested again to search it from the start under the shorter name.
                            // This second pass does not check the applications root.
                            if (reader != null) reader.Close();
                            if (httpWResp != null) httpWResp.Close();

                            httpWReq = (HttpWebRequest)WebRequest.Create(applicationXmlUrl);
                            httpWReq.Timeout = 5000;

                            httpWResp = (HttpWebResponse)httpWReq.GetResponse();
                            reader = new XmlTextReader(httpWResp.GetResponseStream());
                            reader.XmlResolver = null;
                            reader.MoveToContent();

                            //Reading the xml
                            while (reader.Read() && !found)
                            {
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "app" && reader.GetAttribute("name") == applicationName)
                                {
                                    found = true;
                                    this.UpdateUri = new Uri(reader.GetAttribute("url"));
                                    this.NewVersion = new Version(reader.GetAttribute("version"));
                                    this.ChangeHistFile = reader.GetAttribute("hist");
                                }
                            }
                        }
                    }

                    //Seeking the change log
                    if (found)
                    {
                        // The update file is run after its download, so it is taken over https only.
                        if (this.UpdateUri.Scheme != Uri.UriSchemeHttps) throw new ApplicationException("The update file is not offered over https: " + this.UpdateUri);
                        string addr = "";
                        if (this.ChangeHistFile != null)
                        {
                            try
                            {
                                // The hist attribute is a file name relative to the product update
                                // folder.
                                addr = ConstProductUpdateInfoUrl + this.ChangeHistFile;
                                this.webClient = new WebClient();
                                // The change log passes through a fixed temp file that is read
                                // whole and then deleted. Any failure in downloading, reading or
                                // deleting is swallowed, so a missing change log never fails the
                                // lookup.
                                string downloadSavePath = Path.Combine(this.getDefaultDownloadPath(), "ralvenor-eng-app-update-info.txt");
                                this.webClient.DownloadFile(addr, downloadSavePath);
                                using (TextReader tReader = new StreamReader(downloadSavePath))
                                {
                                    _ChangeInfoTxt = tReader.ReadToEnd();
                                }
                                File.Delete(downloadSavePath);
                            }
                            catch { }
                        }
                        else
                        {
                            // Without a hist attribute, the change-log address is derived from the
                            // update URI, and only when its absolute form is longer than 23
                            // characters.
                            if (this.UpdateUri.AbsoluteUri.Length > 23)
                            {
                                try
                                {
                                    addr = this.UpdateUri.AbsoluteUri.Substring(0, this.UpdateUri.AbsoluteUri.Length - 4) + ".txt";
                                    this.webClient = new WebClient();
                                    string downloadSavePath = Path.Combine(this.getDefaultDownloadPath(), "ralvenor-eng-app-update-info.txt");
                                    this.webClient.DownloadFile(addr, downloadSavePath);
                                    using (TextReader tReader = new StreamReader(downloadSavePath))
                                    {
                                        _ChangeInfoTxt = tReader.ReadToEnd();
                                    }
                                    File.Delete(downloadSavePath);
                                }
                                catch { }
                            }
                        }
                    }

                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reader != null) reader.Close();
                if (httpWResp != null) httpWResp.Close();
            }
            // True only when a matching app element was found. Otherwise NewVersion, UpdateUri and
            // ChangeHistFile keep their earlier values.
            return found;
        }

        private string RemmoveCompanyNameFromApplicationName(string appName)
        {
            if (appName.EndsWith(")") == false) return appName;
            string[] splitSeparators = { "(", ")" };

            string[] s = appName.Split(splitSeparators, StringSplitOptions.RemoveEmptyEntries);
            if (s.Length != 2) return appName;

            return s[0];
        }

        /// <summary>
        /// Compares the given assembly's file version with NewVersion and returns the result of a
        /// modal dialog showing both. The result is negative when the current version is older.
        /// Without a NewVersion, Version.CompareTo(null) is positive while the text shows Unknown.
        /// The assembly needs a parseable AssemblyFileVersion attribute.
        /// </summary>
        public bool? CompareToNewVersion(Assembly currentAssembly)
        {
            VersionCheckViewModel versionCheckViewModel = new VersionCheckViewModel();
            AssemblyFileVersionAttribute att = (AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(currentAssembly, typeof(AssemblyFileVersionAttribute));

            Version currentVersion = new Version(att.Version);
            versionCheckViewModel.CurrentVersionInfo = currentVersion.ToString();
            if (this.NewVersion != null) versionCheckViewModel.NewVersionInfo = this.NewVersion.ToString();
            else versionCheckViewModel.NewVersionInfo = "Unknown";
            versionCheckViewModel.ChangedText = _ChangeInfoTxt;

            versionCheckViewModel.VersionCompareResult = currentVersion.CompareTo(this.NewVersion);
            return this._WindowManager.ShowDialog(versionCheckViewModel);
        }

        /// <summary>
        /// Cancels only an asynchronous operation on the client last assigned to the field, which
        /// during Download is the one handed to the progress window. The synchronous change-log
        /// downloads are not affected.
        /// </summary>
        public void CancelUpdater()
        {
            if (webClient != null)
            {
                if (webClient.IsBusy == true)
                {
                    webClient.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Needs UpdateUri from a successful lookup. Saves into the given folder, or the default
        /// temp folder when none is given, creating it if needed, under the file name taken from
        /// the URI path. Returns the full saved path, or an empty string when cancelled or when a
        /// download is already running. An exception from the download propagates after the running
        /// flag is reset, and the window is then not closed here.
        /// </summary>
        public async Task<string> Download(string downloadDestinationPath)
        {
            string resultFileName = string.Empty;
            if (string.IsNullOrEmpty(downloadDestinationPath)) updateSavePath = getDefaultDownloadPath();
            else updateSavePath = downloadDestinationPath;
            if (!Directory.Exists(updateSavePath))
            {
                Directory.CreateDirectory(updateSavePath);
            }

            if (!downloadRunning)
            {
                downloadRunning = true;
                string fileName = Path.GetFileName(this.UpdateUri.AbsolutePath);
                this.updateFileName = Path.Combine(updateSavePath, fileName);

                webClient = new WebClient();
                var vm = new DownloadProgressViewModel(webClient, fileName);
                _WindowManager.ShowWindow(vm);
                try
                {
                    await vm.StartDownloadAsync(this.UpdateUri, this.updateFileName);
                }
                finally
                {
                    downloadRunning = false;
                }
                if (!vm.IsCancelled)
                {
                    resultFileName = this.updateFileName;
                }
                vm.TryClose();
            }
            return resultFileName;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the Temp folder under LocalApplicationData, creating it on first use. It holds
        /// the change-log files and serves as the default update folder.
        /// </summary>
        private string getDefaultDownloadPath()
        {
            string downloadPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }
            return downloadPath;
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Releases only the WebClient currently held in the field, and only on the first call.
        /// Later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (webClient != null) webClient.Dispose();
                }
            }
            _Disposed = true;
        }

        #region IDispo

        private bool _Disposed;

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
    }
}
