using System;
using System.Collections.Generic;

namespace Ralvenor.Fennedor.Drivers.SML.Hdlc.Frames
{
	/// <summary>
	/// Unnumbered frame, contains length, control, address, checksum
	/// </summary>
	public class HdlcFrmUnb : HdlcFrmBase
	{
		/// <summary>
		/// Info to be sent/received
		/// </summary>
		public List<byte> Info { get; protected set; }

		/// <summary>
		/// Complete checksum
		/// </summary>
		public ushort FCS { get; protected set; }


		/// <summary>
		/// Constructor for creation of the frame prior to send
		/// </summary>
		public HdlcFrmUnb
			(Commands command, int dstAddress, int protocolOrPort, byte[] info)
			: base(command)
		{
			// Info stays empty, never null, when no payload is given or received, so ToString can
			// always print it.
			Info = new List<byte>();

			if (info.Length > 0)
			{
				Info.AddRange(info);
				AppendHeader(dstAddress, protocolOrPort, 11 + info.Length);
				Bytes.AddRange(info);

				// The checksum covers every byte after the leading one: header plus info.
				FCS = HdlcCS.Calculate(0xFFFF, Bytes.ToArray(), 1, Bytes.Count - 1);

				// BitConverter writes low byte first on little-endian hosts, matching how the
				// receive constructor reads FCS.
				Bytes.AddRange(BitConverter.GetBytes(FCS));
			}
			else
			{
				AppendHeader(dstAddress, protocolOrPort, 9);
			}
		}


		/// <summary>
		/// Constructor for setup of the frame from reception
		/// </summary>
		public HdlcFrmUnb(Commands command, byte[] bytes) : base(command)
		{
			Info = new List<byte>();

			SetupHeader(bytes);

			// Only longer frames carry info and FCS. For example, a 15-byte frame has info at
			// 10..11, FCS at 12..13 and stop at 14.
			if (bytes.Length > 11)
			{
				//without start, without header, without FCS, without stop
				Info.AddRange(ArrayExt.SubArray(bytes, 10, bytes.Length - 10 - 3));
				// Low byte comes first, high byte second.
				FCS =  (ushort)((bytes[bytes.Length - 2] << 8) | bytes[bytes.Length - 3]);

				// Checks bytes 1 to Length-4: everything except start, FCS and stop.
				if (HdlcCS.Calculate(0xFFFF, bytes, 1, bytes.Length - 4) != FCS)
				{
					throw new ApplicationException("Info checksum error");
				}
			}
		}


		/// <summary>
		/// For the view.
		/// </summary>
		public override string ToString()
		{
			return
				string.Format
				(
					"{0} Info:{1}",
					base.ToString(),
					Utilities.SMLUtilities.ToHexNibbles(Info.ToArray())
				);
		}
	}
}
