/*
 * Runs a firmware update as a fixed sequence of request/response exchanges over the context's
 * transport. The file is checked first. An init command then announces its size and name, the file
 * follows in 1024-byte chunks with frame ids counting up from 1, and an end command carries the
 * sum of all file bytes. A failed init or end response stops the update with an exception, while a
 * failed chunk response is only traced.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Ralvenor.Fennedor.Drivers.DLT645.Interfacces;
using Ralvenor.Fennedor.Drivers.DLT645.Model;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.Trace.Interfaces;

namespace Ralvenor.Fennedor.Drivers.DLT645.Worker
{
	internal class FirmwareUpdater
	{
		struct UpdateFileData
		{
			public long FileSizeBytes;
			public string FileName;
		}

		/// <summary>
		/// Each chunk response gets one second; the init and end responses get five.
		/// </summary>
		private const int CONST_RECEIVE_TIMEOUT_OF_UDPGRADE_FRAME_MS = 1000;
		private const int CONST_RECEIVE_TIMEOUT_AT_FW_UPDATE_MS = 5000;
		/// <summary>
		/// Sets the chunk size and, together with the 254 usable frame ids, the maximum file size.
		/// </summary>
		private const int CONST_MAX_UPGRADE_FRAME_SIZE_BYTES = 1024;
		private const int CONST_DELAY_BETWEEN_FRAME_SEND_MS = 20;
		private const string CONST_SOURCE_NAME = "Updater";
		private IIOTracer _Tracer;
		private RequestCommandHandler _CmdHandler;

		public FirmwareUpdater(IIOTracer tracer)
		{
			_Tracer = tracer;
			_CmdHandler = new RequestCommandHandler();
		}

		public void RunFirmwareUpdate(DLT645ClientContext driverContext, string updateFileFullPath)
		{
			driverContext.PhysicalIO.Flush();
			var fileData = CheckUpdateFile(driverContext, updateFileFullPath);
			InitUpdate(driverContext, fileData);
			long updateSum = RunUpdate(driverContext, updateFileFullPath, fileData);
			FinishUpdate(driverContext, updateSum);
			_Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, "Update finished!", IOTraceData.Directions.None));
		}

		private UpdateFileData CheckUpdateFile(DLT645ClientContext driverContext, string updateFileFullPath)
		{
			if (!File.Exists(updateFileFullPath))
			{
				throw new System.ApplicationException($"File not found: {updateFileFullPath}");
			}

			var fileInfo = new FileInfo(updateFileFullPath);
			var fileData = new UpdateFileData()
			{
				FileSizeBytes = fileInfo.Length,
				FileName = Path.GetFileName(updateFileFullPath)
			};
			// The limit is 254 * 1024 = 260096 bytes: data frame ids run from 1 to 0xFE, because
			// 0xFF is the end frame's id.
			int maxUpdateFileSizeBytes = 0xFE * CONST_MAX_UPGRADE_FRAME_SIZE_BYTES;
			if (fileData.FileSizeBytes > maxUpdateFileSizeBytes)
			{
				throw new System.ApplicationException($"The max. allowed file size '{maxUpdateFileSizeBytes} bytes' (254 frames with {CONST_MAX_UPGRADE_FRAME_SIZE_BYTES} bytes) was exceeded (file size = {fileData.FileSizeBytes} bytes)!");
			}

			return fileData;
		}

		private void InitUpdate(DLT645ClientContext driverContext, UpdateFileData fileData)
		{
			_Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, "Send Upgrade Init command", IOTraceData.Directions.None));
			var cmd = _CmdHandler.GetCmdUpgradeInit(driverContext.ProtSettings, fileData.FileSizeBytes, fileData.FileName);
			driverContext.Transport.TransmitData(cmd);
			ReceiveAndCheckResponse(driverContext.Transport, CONST_RECEIVE_TIMEOUT_AT_FW_UPDATE_MS);
		}

		private long RunUpdate(DLT645ClientContext driverContext, string updateFileFullPath, UpdateFileData fileData)
		{
			long updateSum = 0;
			bool completed;
			byte frameCounter = 1;
			_Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, "Send Upgrade Write Data commands", IOTraceData.Directions.None));
			Thread.Sleep(500);

			using (var reader = new BinaryReader(File.Open(updateFileFullPath, FileMode.Open, FileAccess.Read)))
			{
				do
				{
					byte[] updateData = reader.ReadBytes(CONST_MAX_UPGRADE_FRAME_SIZE_BYTES);
					// ReadBytes returns an empty array at end of file, which ends the loop:
					// continue in a do-while jumps to the condition, and the condition then exits.
					// A 3000-byte file sends chunks of 1024, 1024 and 952 bytes with ids 1, 2 and
					// 3. An empty file sends no chunks, so only init and end go out.
					completed = updateData.Length == 0;
					if (updateData.Length == 0)
					{
						continue;
					}

					var cmd = _CmdHandler.GetCmdUpgradeWriteData(driverContext.ProtSettings, frameCounter, updateData);
					driverContext.Transport.TransmitData(cmd);
					frameCounter++;
					// The sum is built from the unpadded file bytes and widened to long, so it
					// cannot overflow for files within the size limit.
					updateSum += updateData.Select(x => (long)x).Sum();

					// Passing false means a bad or missing chunk response is only traced, and the
					// loop moves on to the next chunk.
					ReceiveAndCheckResponse(driverContext.Transport, CONST_RECEIVE_TIMEOUT_OF_UDPGRADE_FRAME_MS, false);
					// frameCounter is a byte and wraps to 0 after id 255. The file size check
					// already caps the count at 254 chunks.
					if (frameCounter == 0)
					{
						throw new System.ApplicationException("Upgrade frame counter overflow occured! There are more than 255 frames in the upgrade file '" + fileData.FileName + "'");
					}

					Thread.Sleep(10);
				} while (!completed);
			}

			return updateSum;
		}

		private void FinishUpdate(DLT645ClientContext driverContext, long dataSum)
		{
			_Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, "Send Upgrade End command", IOTraceData.Directions.None));
			Thread.Sleep(100);
			var cmd = _CmdHandler.GetCmdUpgradeEnd(driverContext.ProtSettings, dataSum);
			driverContext.Transport.TransmitData(cmd);
			ReceiveAndCheckResponse(driverContext.Transport, CONST_RECEIVE_TIMEOUT_AT_FW_UPDATE_MS);
		}

		/// <summary>
		/// Receives one frame and compares it with the fixed success response. Timeouts, malformed
		/// frames and mismatches are all traced, then rethrown unless throwsException is false.
		/// </summary>
		private void ReceiveAndCheckResponse(IPhyTransport transport, int timeout = CONST_RECEIVE_TIMEOUT_AT_FW_UPDATE_MS, bool throwsException = true)
		{
			try
			{
				var response = transport.ReceiveDlt645(timeout);
				ResponseCommandHandler.CheckResponseIsSuccessEx(response);
			}
			catch (System.Exception ex)
			{
				_Tracer?.Trace(_Tracer.CreateMessage(CONST_SOURCE_NAME, "Error while receiving response: " + ex.Message, IOTraceData.Directions.None));
				if (throwsException)
				{
					throw;
				}
			}
		}
	}
}
