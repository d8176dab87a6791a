/*
 * Builds the updater parts around a single UpdateData instance, so the checker, downloader and
 * user interface all share the same update state; Data must exist before the other three are
 * built.
 */
using Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Controller;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight
{
    public class RalvenorAppUpdatorMvvmLight
    {
        #region Properties

        public UpdateData Data { get; private set; }
        public UpdateChecker Checker { get; private set; }
        public UpdateDownloader Downloader { get; private set; }
        public UpdateUserInterface UI { get; private set; }

        #endregion Properties

        public RalvenorAppUpdatorMvvmLight()
        {
            Data = new Controller.UpdateData();

            Checker = new UpdateChecker(Data);
            Downloader = new UpdateDownloader(Data);

            UI = new UpdateUserInterface(Data);
        }
    }
}
