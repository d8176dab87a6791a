/*
 * Reports the baud rates and serial ports the application can offer. Baud-rate lists are fixed
 * arrays held in static fields and created on first read. Standard COM ports come from
 * SerialPort.GetPortNames, and FTDI USB devices come from the FTDI driver wrapper. Both port lists
 * are cached per instance until the matching Refresh method clears the cache, and the getters
 * return new arrays copied from the cache.
 */
namespace SMLTerminal17
{
	using System;
	using System.ComponentModel.Composition;
	using System.Linq;
	using System.Collections.Generic;
	using System.IO.Ports;
	using Caliburn.Micro;
	using System.Windows;
	using System.ComponentModel.Composition.Hosting;
	using System.Windows.Controls;
	using Ralvenor.Fennedor.Drivers.Trace.Interfaces;
	using Ralvenor.Fennedor.Drivers.Trace;
	using Ralvenor.Fennedor.Drivers.FTDI;
	using SMLTerminal17.Models;
	using System.ComponentModel;
	using SMLTerminal17.Messages;
	using SMLTerminal17.Properties;
	using SMLTerminal17.Interfaces;
	using SMLTerminal17.Helpers;
	using System.Windows.Interactivity;

	// System results
	[Export(typeof(ISysCapability))]
	public class AppSysCapability : ISysCapability
	{
		static int[] _ComCOMBaudrates = null;
		static int[] _ComUSBBaudrates = null;
		static int[] _PushBaudrates = null;
		SerialItem[] _ComCOMPorts = null;
		SerialItem[] _ComUSBPorts = null;

		public AppSysCapability()
		{
		}

		// capabilities defined by implementation
		public int[] ComCOMBaudrates { get { 
				if( _ComCOMBaudrates == null )
					_ComCOMBaudrates = new int[] { 300 , 600 , 1200 , 2400 , 4800 , 9600 , 19200 , 38400 , 57600 , 115200 , 921600};
				return _ComCOMBaudrates; 
		} }
		public int[] ComUSBBaudrates { get { 
				if( _ComUSBBaudrates == null )
					_ComUSBBaudrates = new int[] { 300 , 600 , 1200 , 2400 , 4800 , 9600 , 19200 , 38400 , 57600 , 115200 , 921600};
				return _ComUSBBaudrates; 
		} }
		public int[] PushBaudrates {
			get {
				// Push rates stop at 115200, while the COM and USB lists also offer 921600.
				if (_PushBaudrates == null)
					_PushBaudrates = new int[] { 300, 600, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 } ;
				return _PushBaudrates;
			}
		}

		// discovery of capabilities
		public SerialItem[] ComCOMPorts { get {
				if( _ComCOMPorts == null )
				{
					List<SerialItem> list = new List<SerialItem>();

					foreach( string portname in SerialPort.GetPortNames() )
					{
						// SerialNumber takes the text after the first three characters, so "COM12"
						// gives "12". Names shorter than three characters make Substring throw.
						list.Add( new SerialItem() { Portname = portname , Description = "Standard ComPort" , SerialNumber = portname.Substring( 3 )} );
					}
					_ComCOMPorts = list.ToArray();
				}
				// ToArray hands out a new array on each read, so replacing elements in a returned
				// array leaves the cache unchanged.
				return _ComCOMPorts.ToArray(); 
			} }
		public SerialItem[] RefreshComCOMPorts()
		{
			// Clearing the cache makes the getter enumerate again, so ports added since the last
			// read appear.
			_ComCOMPorts = null;
			return ComCOMPorts;
		}

		public SerialItem[] ComUSBPorts { get {
				// An empty cached list counts as not cached. The USB scan is retried on each read
				// until at least one device is found, and a failed driver call leaves an empty
				// list that is retried the same way.
				if( _ComUSBPorts == null || _ComUSBPorts.Length == 0 )
				{
					try
					{

						List<SerialItem> list = new List<SerialItem>();

						// The driver library is loaded and its device list rebuilt before
						// enumeration. Only devices flagged DeviceAvailable are listed, with the
						// serial number as the port name.
						DriverFTDIWrapper.LoadLibrary();
						DriverFTDIWrapper.CreateDeviceInfoList();
						foreach( DriverFTDIWrapper.FTDeviceInfoListItem devItem in DriverFTDIWrapper.DeviceInfoList )
						{
							if( devItem.Flags == DriverFTDI.DeviceInofListItemFlags.DeviceAvailable )
							{
								list.Add(new SerialItem() { Portname = (devItem.SerialNumber) , Description = string.Format("{0} ({1})",devItem.SerialNumber , devItem.Description), SerialNumber = devItem.SerialNumber });
							}
						}
						_ComUSBPorts = list.ToArray();
					}
					catch
					{
						_ComUSBPorts = new SerialItem[] { };
					}
				}

				return _ComUSBPorts.ToArray(); 
		} }
		public SerialItem[] RefreshComUSBPorts()
		{
			// Setting the cache to null forces a fresh FTDI scan in the getter.
			_ComUSBPorts = null;
			return ComUSBPorts;
		}
	}

}
