using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.DLT645.Interfacces;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.DLT645.Model
{
	public class DLT645ClientContext
	{
		public ProtocolSettings ProtSettings { get; set; }
        public IIOTracer Tracer { get; set; }
        /// <summary>
        /// PhysicalIO is flushed by the updater before the first frame is sent.
        /// </summary>
        public IPhysicalIO PhysicalIO { get; set; }    //Instance to communication interface. Interface gets opened and closed during one command transmission!
        /// <summary>
        /// The transport is set by DLT645Client before each update and replaces any earlier one.
        /// </summary>
        internal IPhyTransport Transport { get; set; }
    }
}
