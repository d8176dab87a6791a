using System.IO;
using Ralvenor.Fennedor.Drivers.DLT645.Model;

namespace Ralvenor.Fennedor.Drivers.DLT645.Data.Base
{
    /// <summary>
    /// Each part of a frame records the stream range it wrote, so lengths and padding can be
    /// computed afterwards.
    /// </summary>
    public abstract class DataProtBase
    {
        internal ProtocolSettings Settings { get; private set; }
        internal long FirstStreamPosition { get; private set; }
        internal long LastStreamPosition { get; set; }

        public DataProtBase(ProtocolSettings settings)
        {
            this.Settings = settings;
        }

        public void EncodeData(MemoryStream stream)
        {
            FirstStreamPosition = stream.Position;
            EncodeDataImplementation(stream);
            // A part that writes nothing ends up with LastStreamPosition equal to
            // FirstStreamPosition minus 1.
            LastStreamPosition = stream.Position - 1;
        }

        /// <summary>
        /// The LastStreamPosition in not the end position of this class objetc's data. Defined by real call of EncodeData method!
        /// </summary>
        /// <param name="stream"></param>
        protected abstract void EncodeDataImplementation(MemoryStream stream);
    }
}
