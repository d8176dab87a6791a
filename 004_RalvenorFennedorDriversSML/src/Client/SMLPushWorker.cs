/*
 * Receives unsolicited SML version 1 files on a background task and reports them through an
 * SMLPushContext. StartReceivingPushMessages opens the context's channel, creates the receiver and
 * starts the loop. StopReceivingPushMessages clears the run flag, aborts the pending receive and
 * closes the channel. The receiver field also marks whether reception is running: Start does
 * nothing while it is set, and Stop sets it back to null so reception can be started again.
 */
using System;
using System.Collections.Generic;
using Ralvenor.Fennedor.Drivers.CommonPhyIO.Interfaces;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using System.Threading.Tasks;
using Ralvenor.Fennedor.Drivers.SML.Msg.Models;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Net.Sockets;
using Ralvenor.Fennedor.Drivers.Trace;
using Ralvenor.Fennedor.Drivers.SML.Data;

namespace Ralvenor.Fennedor.Drivers.SML.Client
{
    public class SMLPushWorker
    {
        private SMLTransportRxV1 _V1Receiver = null;

        private IPhysicalIO _CommIO;
        public IPhysicalIO CommIO
        {
            get
            {
                return _CommIO;
            }
            set
            {
                _CommIO = value;
            }
        }

        private bool _RunPushReceivingTask;

        public void StartReceivingPushMessages(SMLPushContext context)
        {
            // A second start while a receiver exists is ignored, along with the context passed to
            // it.
            if (_V1Receiver != null) return;

            CommIO = context.PhysicalIO;

            _V1Receiver = new SMLTransportRxV1(CommIO);

            CommIO.OpenCommunication();

            PushReceivingTask(context);
        }



        private void PushReceivingTask(SMLPushContext context)
        {
            const string SourceName = "SMlClient";

            _RunPushReceivingTask = true;
            // The task is not kept. Its only links back are the run flag, the receiver field and
            // the events raised on the context.
            Task.Run(() =>
            {
                _V1Receiver.ClearBuffer();
                while (_RunPushReceivingTask)
                {

                    // Stop may clear the receiver while the loop is running, so the loop checks it
                    // on each round.
                    if (_V1Receiver == null)
                        break;

                    byte[] data = null;
                    // A SocketException or any other unexpected exception ends the loop after one
                    // event with IsRunning false. An ArgumentException, including its derived
                    // types, only restarts the wait.
                    try
                    {
                        data = _V1Receiver.ReceiveV1();
                    }
                    catch (SocketException sex)
                    {
                        // Have to react...
                        SMLPushMessageEventArgs e = new SMLPushMessageEventArgs();
                        e.IsRunning = false;
                        e.Message = sex.Message;
                        context.PushReceivedMessage(this, e);
                        break;
                    }
                    catch (ArgumentException)
                    {
                        // No end sequence found, do nothing
                        // Just wait and rerun
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // Have to react...
                        SMLPushMessageEventArgs e = new SMLPushMessageEventArgs();
                        e.IsRunning = false;
                        e.Message = ex.Message;
                        context.PushReceivedMessage(this, e);
                        break;
                    }
                    // Null or empty reads are skipped without an event.
                    if (!(data == null || data.Length == 0))
                    {
                        CommIO.Tracer.Trace(CommIO.Tracer.CreateHexMessage(SourceName, data, IOTraceData.Directions.In), IOTraceDataDefinition.Verbose);
                        Msg.Models.SML_File msg = new Msg.Models.SML_File();

                        msg.Decode(new MemoryStream(data));

                        CommIO.Tracer.Trace(CommIO.Tracer.CreateMessage(SourceName, msg.ToString(), IOTraceData.Directions.In), IOTraceDataDefinition.Information);

                        // A file that decodes to no messages raises no event.
                        if (msg.SmlMessages.Count == 0) continue;

                        List<SMLMessage> fileMessages = new List<SMLMessage>();
                        foreach (var message in msg.SmlMessages)
                        {
                            fileMessages.Add(SMLTF.ToDataMessage(message));
                        }

                        SMLFile smlFile = new SMLFile() { SmlMessage = fileMessages.ToArray() };
                        SMLPushMessageEventArgs args = new SMLPushMessageEventArgs();
                        args.Received = smlFile;
                        args.IsRunning = true;
                        args.Message = "Message received";
                        context.PushReceivedMessage(this, args);

                        // Writes SML_Response.xml in the current directory. File.CreateText
                        // overwrites it, so only the latest push file remains.
                        if (context.CreateXML)
                        {
                            string fileName = Path.Combine(Directory.GetCurrentDirectory(), "SML_Response.xml");
                            XmlSerializer serializer = new XmlSerializer(typeof(SMLFile));
                            using (StreamWriter writer = File.CreateText(fileName))
                            {
                                serializer.Serialize(writer, smlFile);
                            }
                        }
                    }
                }

                // After the loop this drains leftover input. It saves RxTimeout, reads up to 32768
                // bytes with ReadTimeout set to 1000, then writes the saved value back to
                // ReadTimeout.
                if (_V1Receiver != null)
                {
                    uint timeout = _V1Receiver.RxTimeout;
                    _V1Receiver.ReadTimeout = 1000;
                    byte[] flush_buffer = new byte[32768];
                    _V1Receiver.Read(flush_buffer, 0, flush_buffer.Length);
                    _V1Receiver.ReadTimeout = timeout;
                }
            });
        }

        /// <summary>
        /// When nothing is running, this only clears the flag and returns.
        /// </summary>
        public void StopReceivingPushMessages()
        {
            _RunPushReceivingTask = false;

            if (_V1Receiver == null) return;

            _V1Receiver.AbortReceiveV1();
            // Blocks the caller for 100 ms between aborting the receive and closing the channel.
            Thread.Sleep(100);

            CommIO.CloseCommunication();
            // Clearing the receiver lets the loop exit and allows a later start.
            _V1Receiver = null;
        }
    }
}
