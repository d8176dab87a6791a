/*
 * One shared record of an update check and its download. UpdateChecker fills it, UpdateDownloader
 * reads UpdateUri and DownloadFilePath and records a cancel, and UpdateUserInterface copies its
 * values into the views. The strings start empty rather than null, and UpdateUri stays null until
 * an entry is found.
 */
using System;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Controller
{
    public class UpdateData
    {
        public const string ConstProductUpdateInfoUrl = "https://updates.example/uploads/media/updates/"; 

        public string ApplicationXmlUrl { get; set; } = string.Empty;

        public string ApplicationNameToSearchFor { get; set; } = string.Empty;

        public string CheckedVersion { get; set; } = string.Empty;

        public string NewVersion { get; set; } = string.Empty;

        public string DownloadFilePath { get; set; } = string.Empty;

        public string ChangeHistFile { get; set; } = string.Empty;

        public string ChangeHistoryText { get; set; } = string.Empty;

        public Uri UpdateUri { get; set; }

        public bool UpdateAvailable { get; set; }

        public bool DownloadWasCancelled { get; set; }
    }
}
