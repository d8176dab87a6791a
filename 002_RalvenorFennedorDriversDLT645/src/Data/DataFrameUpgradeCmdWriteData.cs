/*
 * Encodes one data command payload: the file chunk exactly as read, at most 1024 bytes, with no
 * size or offset of its own. The frame id in the header orders the chunks.
 */
using System.IO;
using Ralvenor.Fennedor.Drivers.DLT645.Data.Base;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data
{
    public class DataFrameUpgradeCmdWriteData : DataProtBase
    {
        private byte[] _upgradeData;

        public DataFrameUpgradeCmdWriteData(ProtocolSettings settings, byte[] upgradeData)
            : base(settings)
        {
            this._upgradeData = upgradeData;
        }

        protected override void EncodeDataImplementation(MemoryStream stream)
        {
            stream.Write(_upgradeData, 0, _upgradeData.Length);
        }
    }
}
