/*
 * Finds out whether a different release of a product is published and prepares its download,
 * writing every result into the shared UpdateData. CheckForUpdates builds the product's XML URL
 * and the entry name, fetches and searches that XML, compares versions and then derives the local
 * download path. The order matters, because each step reads what the previous one stored. A
 * missing entry, a network or XML error, or an update URL that is not https ends in an exception
 * from CheckForUpdates. A failing change-history download is ignored.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Controller
{
    /// <summary>
    /// Checks for updates
    /// NOT always executed in main-thread!!
    /// </summary>
    public class UpdateChecker
    {
        private UpdateData _commonData;

        public UpdateChecker(UpdateData data)
        {
            _commonData = data;
        }

        /// <param name="productname">
        /// (must not contain spaces)
        /// </param>
        public bool CheckForUpdates(string productname, string version, string licfunctionality, string company = "")
        {
            // Spaces become hyphens and the name is lowercased, for example "My App" gives
            // "my-app.xml" appended to the base URL.
            _commonData.ApplicationXmlUrl = UpdateData.ConstProductUpdateInfoUrl + productname.Replace(" ", "-").ToLower() + ".xml";
            // For example, product interns, version 3.17.5, functionality licx and company Co give
            // "ralvenor-interns-3.17.5-licx(co)". With no company the parenthesised part is left
            // out.
            _commonData.ApplicationNameToSearchFor = string.IsNullOrEmpty(company) 
                ? ("ralvenor-" + productname + "-" + version + "-" + licfunctionality).ToLower()
                : ("ralvenor-" + productname + "-" + version + "-" + licfunctionality + "(" + company +")" ).ToLower();

            ProcessUpdateInfo();

            // This is stored after the lookup and before CompareCurrentToNewVersion, which reads
            // it.
            _commonData.CheckedVersion = version;

            CompareCurrentToNewVersion();
            SetDownloadFilePath();

            return _commonData.UpdateAvailable;
        }

        private void CompareCurrentToNewVersion()
        {
            if (!_commonData.UpdateAvailable)
            {
                return;
            }

            // Both strings must parse as System.Version, with two to four numeric parts. Otherwise
            // the constructor throws out of CheckForUpdates.
            Version currVersionInstance = new Version(_commonData.CheckedVersion);
            Version newVersionInstance = new Version(_commonData.NewVersion);

            // Because any difference counts, a published 3.17.4 against an installed 3.17.5 also
            // reports an update.
            int comparison = currVersionInstance.CompareTo(newVersionInstance);

            //for this dummy: if versions are unequal --> update
            _commonData.UpdateAvailable = (comparison != 0);
        }

        /// <summary>
        /// May throw exceptions!
        /// </summary>
        private void ProcessUpdateInfo()
        {
            // The flag is reset first so that a result from an earlier check on the same
            // UpdateData can't carry over.
            _commonData.UpdateAvailable = false;

            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(_commonData.ApplicationXmlUrl);
                // A 5000 ms limit applies to obtaining the response.
                webRequest.Timeout = 5000;
                using (HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse())
                {
                    XDocument xmldoc;
                    using (Stream stream = webResponse.GetResponseStream())
                    {
                        xmldoc = XDocument.Load(stream);
                    }

                    SearchUpdateInformationInXml(xmldoc, _commonData.ApplicationNameToSearchFor);

                    // When the company-specific entry is absent, the same name without the
                    // "(company)" suffix is tried as a fallback.
                    if (!_commonData.UpdateAvailable)
                    {
                        string appNameWithoutCompanyName = RemmoveCompanyNameFromApplicationName(_commonData.ApplicationNameToSearchFor);
                        if (appNameWithoutCompanyName != _commonData.ApplicationNameToSearchFor)
                        {
                            SearchUpdateInformationInXml(xmldoc, appNameWithoutCompanyName);
                        }
                    }
                }

                // Not finding an entry is reported as an exception, so the caller never gets a
                // plain false from a failed lookup.
                if (!_commonData.UpdateAvailable)
                {
                    throw new ApplicationException("No update information found for " + _commonData.ApplicationNameToSearchFor);
                }

                // The update file is run after its download, so it is taken over https only.
                if (_commonData.UpdateUri.Scheme != Uri.UriSchemeHttps)
                {
                    throw new ApplicationException("The update file is not offered over https: " + _commonData.UpdateUri);
                }

                DownloadChangeHistoryFileContent();
            }
            catch
            {
                throw;
            }
        }

        private void SearchUpdateInformationInXml(XDocument xmldoc, string appname)
        {
            // Searches only under the root <applications> element for the first <app> whose name
            // attribute matches, ignoring case. The root must exist and each app element needs a
            // name attribute, or a NullReferenceException ends the search.
            XElement latestVersionElement = xmldoc.Element("applications")
                                                               .Descendants()
                                                               .FirstOrDefault(x => x.NodeType == System.Xml.XmlNodeType.Element
                                                                        && x.Name == "app"
                                                                        && x.Attribute("name").Value.ToLower().Equals(appname.ToLower()));

            if (latestVersionElement != null)
            {
                // The url and version attributes are required, while hist may be absent and then
                // leaves ChangeHistFile null.
                _commonData.UpdateUri = new Uri(latestVersionElement.Attribute("url").Value);
                _commonData.NewVersion = latestVersionElement.Attribute("version").Value;
                _commonData.ChangeHistFile = latestVersionElement.Attribute("hist")?.Value;
            }

            // The flag is overwritten on every search, so in the fallback case the second search
            // alone decides the result.
            _commonData.UpdateAvailable = latestVersionElement != null;
        }

        /// <summary>
        /// The history file name is relative to the update base URL. It is downloaded to a
        /// temporary file, read into ChangeHistoryText and then deleted. Any failure is swallowed
        /// and leaves ChangeHistoryText as it was.
        /// </summary>
        private void DownloadChangeHistoryFileContent()
        {
            try
            {
                if (!string.IsNullOrEmpty(_commonData.ChangeHistFile))
                {
                    string histfileUrl = UpdateData.ConstProductUpdateInfoUrl + _commonData.ChangeHistFile;
                    string tmpFile = Path.Combine(this.GetDefaultDownloadPath(), "vendor-app-update-info.txt");
                    using (WebClient myWebClient = new WebClient())
                    {
                        myWebClient.DownloadFile(histfileUrl, tmpFile);
                        using (StreamReader sr = new StreamReader(tmpFile))
                        {
                            _commonData.ChangeHistoryText = sr.ReadToEnd();
                        }
                    }
                    File.Delete(tmpFile);
                }
            }
            catch (Exception)
            { }
        }

        private string RemmoveCompanyNameFromApplicationName(string appName)
        {
            //expect: ralvenor-interns-3.17.5-licx(license)
            if (!appName.EndsWith(")"))
            {
                return appName;
            }

            // For example, "ralvenor-interns-3.17.5-licx(co)" splits into
            // "ralvenor-interns-3.17.5-licx" and "co". A name that gives any other number of parts
            // is returned unchanged.
            string[] splitted = appName.Split(new char[] { '(', ')' }, StringSplitOptions.RemoveEmptyEntries);
            if (splitted.Length != 2)
            {
                return appName;
            }

            return splitted[0];
        }

        private void SetDownloadFilePath()
        {
            if (!_commonData.UpdateAvailable)
            {
                return;
            }

            // The file name comes from the URL path, for example ".../setup.exe" gives "setup.exe"
            // placed in the local Temp folder.
            string fileName = Path.GetFileName(_commonData.UpdateUri.AbsolutePath);
            _commonData.DownloadFilePath = Path.Combine(GetDefaultDownloadPath(), fileName);
        }

        private string GetDefaultDownloadPath()
        {
            // The folder is LocalApplicationData\Temp and is created on demand. It holds both the
            // history file and the downloaded update.
            string downloadsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp");
            if (!Directory.Exists(downloadsPath))
            {
                Directory.CreateDirectory(downloadsPath);
            }

            return downloadsPath;
        }
    }
}
