using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ralvenor.Fennedor.Drivers.SML.Client;
using Ralvenor.Fennedor.Drivers.SML.Data.Models;
using Ralvenor.Fennedor.Drivers.SML.Msg;
using Ralvenor.Fennedor.Drivers.SML.Msg.Models;
using Ralvenor.Fennedor.Drivers.SML.Utilities;
using Ralvenor.Fennedor.Drivers.SML.Xml;
using Ralvenor.Fennedor.Drivers.Trace;
using Xunit;

namespace SMLTerminal17.Tests.Sml
{
    public class DataCodecTests
    {
        // A real Iskra meter push telegram (Open.Res, GetList.Res, Close.Res), as published in the
        // test data of the open-sml npm package (test/TestSmlFileRead.js).
        private const string PublishedTelegram =
            "1B1B1B1B01010101760500FA0F5A62006200726301017601010500535A720B0649534B0109770FBEB5010163B6190076" +
            "0500FA0F5B620062007263070177010B0649534B0109770FBEB5070100620AFFFF72620165007C6F957777078181C782" +
            "03FF010101010449534B0177070100000009FF010101010B0649534B0109770FBEB50177070100010800FF6500000182" +
            "01621E52FF590000000000B25E0A0177070100010801FF0101621E52FF590000000000B25E0A0177070100010802FF01" +
            "01621E52FF5900000000000000000177070100100700FF0101621B520055000001660177078181C78205FF0101010183" +
            "0284A8D9DA5B10E50A727F842C62B4BE092A92DC43DBFA4FD7B9C1FFBDE8423C4FE85EA05D3FBFF0B02545A83A2DF113" +
            "D9010101630C1100760500FA0F5C620062007263020171016361A2001B1B1B1B1A005B22";

        /// <summary>
        /// The SML file inside a transport frame: without the escape and begin bytes, the fill
        /// bytes and the end sequence with its CRC.
        /// </summary>
        private static byte[] Payload(byte[] frame)
        {
            return frame.Skip(8).Take(frame.Length - 16 - frame[frame.Length - 3]).ToArray();
        }

        private static List<SMLMessage> Decode(byte[] payload)
        {
            var file = new SML_File();
            file.Decode(new MemoryStream(payload));
            return file.SmlMessages.Select(SMLTF.ToDataMessage).ToList();
        }

        private static byte[] Encode(IEnumerable<SMLMessage> messages)
        {
            return new SML_File(messages.Select(SMLTF.ToSMLMessage).ToList()).Encode().ToArray();
        }

        [Fact]
        public void PublishedTelegram_DecodesToItsValuesAndReencodesByteForByte()
        {
            byte[] frame = PublishedTelegram.ToByteArray();
            byte[] payload = Payload(frame);

            List<SMLMessage> messages = Decode(payload);

            Assert.IsType<SMLPublicOpenRes>(messages[0].Item);
            Assert.IsType<SMLPublicCloseRes>(messages[2].Item);
            var list = Assert.IsType<SMLGetListRes>(messages[1].Item);
            Assert.Equal("0649534B0109770FBEB5", list.serverId.ToHexNibbles());
            Assert.Equal("ISK", Encoding.ASCII.GetString(list.valList[0].valByteList));
            SMLListEntry energy = list.valList.Single(e => e.NValObjName.Value == "1-0:1.8.0.255");
            Assert.Equal("1168948.2", energy.NValVal.Value);
            Assert.Equal("Wh", energy.NValUnit.Value);
            Assert.Equal(0x182u, energy.status32);
            SMLListEntry power = list.valList.Single(e => e.NValObjName.Value == "1-0:16.7.0.255");
            Assert.Equal("358 W", power.NValValue.Value);

            // Message CRCs and, through the transport framing, the frame CRC come out as sent.
            byte[] encoded = Encode(messages);
            Assert.Equal(payload, encoded);
            Assert.Equal(frame, new SMLTransport().BuildTransferV1Message(encoded));
        }

        [Fact]
        public void DecodedAnswers_AreTracedAndShownAtTheirValuesWidth()
        {
            var file = new SML_File();
            file.Decode(new MemoryStream(Payload(PublishedTelegram.ToByteArray())));

            // The trace text of each received message, as SMLClient writes it: a scaler of -1 is one byte.
            string trace = string.Concat(file.SmlMessages.Select(m => m.ToString()));
            Assert.Contains("Integer8(FF)", trace);

            var timestamped = new SMLTimestampedValue { smlTime = new SMLTime(7u), status8 = 1, valByteList = new byte[] { 0x49, 0x53, 0x4B } };
            var answer = new SMLMessage { transactionId = new byte[] { 1 }, groupNo = 0, abortOnError = 0, Item = new SMLGetListRes { serverId = new byte[] { 1 }, valList = new[] { new SMLListEntry { objName = new byte[] { 1, 0, 0, 0, 9, 255 }, smlList = new SMLListType { Item = timestamped } } } } };
            SMLMessage back = Decode(Encode(new[] { answer })).Single();
            Assert.Equal("49534B", ((SMLTimestampedValue)((SMLGetListRes)back.Item).valList[0].smlList.Item).Value);
        }

        [Fact]
        public void EachMessageType_GoesDataWireDataUnchanged()
        {
            byte[] serverId = "0A0149534B00047A5544".ToByteArray();
            byte[] obis = { 1, 0, 1, 8, 0, 255 };
            var time = new SMLTime(new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc));
            var tree = new SMLTree
            {
                parameterName = obis,
                parameterValue = new SMLProcParValue { Item = new SMLProcParValueSmlValue(1234567u) },
                child_List = new[] { new SMLTree { parameterName = new byte[] { 0x81 }, parameterValue = new SMLProcParValue { Item = new SMLTime(42u) } } },
            };
            var entry = new SMLListEntry { objName = obis, status32 = 0x00020001, valTime = new SMLTime(7u), unit = 30, scaler = -1, valInteger64 = 32663 };
            var period = new SMLPeriodEntry { objName = obis, unit = 27, scaler = 0, valInteger32 = -5 };
            var bodies = new SMLDataReqResBase[]
            {
                new SMLPublicOpenReq { clientId = new byte[] { 1, 2 }, reqFileId = new byte[] { 0x46, 0x31 }, serverId = serverId, username = new byte[] { 0x75 }, password = new byte[] { 0x70 }, smlVersion = 1 },
                new SMLPublicOpenRes { clientId = new byte[] { 1, 2 }, reqFileId = new byte[] { 0x46, 0x31 }, serverId = serverId, refTime = new SMLTime(99u) },
                new SMLGetProcParameterReq { serverId = serverId, parameterTreePath = new[] { obis }, attribute = new byte[] { 2 } },
                new SMLGetProcParameterRes { serverId = serverId, parameterTreePath = new[] { obis }, parameterTree = tree },
                new SMLSetProcParameterReq { serverId = serverId, parameterTreePath = new[] { obis }, parameterTree = tree },
                new SMLGetListReq { clientId = new byte[] { 1 }, serverId = serverId, listName = obis },
                new SMLGetListRes { serverId = serverId, actSensorTime = new SMLTime(5u), valList = new[] { entry }, actGatewayTime = time },
                new SMLGetProfileListReq { serverId = serverId, beginTime = time, endTime = time, parameterTreePath = new[] { obis }, object_List = new[] { obis } },
                new SMLGetProfileListRes { serverId = serverId, actTime = time, regPeriod = 900, parameterTreePath = new[] { obis }, valTime = time, status = 8, period_List = new[] { period }, rawdata = new byte[] { 9 }, periodSignature = new byte[] { 3, 4 } },
                new SMLGetProfilePackReq { serverId = serverId, withRawdata = true, beginTime = time, parameterTreePath = new[] { obis } },
                new SMLGetProfilePackRes
                {
                    serverId = serverId, actTime = time, regPeriod = 900, parameterTreePath = new[] { obis },
                    header_List = new[] { new SMLProfObjHeaderEntry { objName = obis, unit = 30, scaler = -1 } },
                    period_List = new[] { new SMLProfObjPeriodEntry { valTime = time, status = 1, value_List = new[] { new SMLValueEntry { valUnsigned32 = 777, valueSignature = new byte[] { 5 } } }, periodSignature = new byte[] { 6 } } },
                    rawdata = new byte[] { 7 }, profileSignature = new byte[] { 8 },
                },
                new SMLSetProcParameterReq { serverId = serverId, parameterTreePath = new[] { obis }, parameterTree = new SMLTree { parameterName = obis, parameterValue = new SMLProcParValue { Item = entry } } },
                new SMLAttentionRes { serverId = serverId, attentionNo = "8181C7C7FE03".ToByteArray(), attentionMsg = "no server", attentionDetails = tree },
                new SMLPublicCloseReq(),
                new SMLPublicCloseRes(),
            };
            var messages = bodies.Select((b, i) => new SMLMessage { transactionId = new byte[] { (byte)i }, groupNo = 0, abortOnError = 0, Item = b }).ToList();

            byte[] wire = Encode(messages);
            List<SMLMessage> back = Decode(wire);

            var file2Xml = new SMLFile2Xml(new IOTracer());
            Assert.Equal(file2Xml.Serialize(new SMLFile { SmlMessage = messages.ToArray() }), file2Xml.Serialize(new SMLFile { SmlMessage = back.ToArray() }));
            Assert.Equal(wire, Encode(back));
        }

        [Fact]
        public void MeterAnswers_WithoutRawdataAndSignatures_OrWithAnEmptyByteList_DecodeToData()
        {
            byte[] serverId = "0A0149534B00047A5544".ToByteArray();
            byte[] obis = { 1, 0, 1, 8, 0, 255 };
            var time = new SMLTime(99u);
            var bodies = new SMLDataReqResBase[]
            {
                new SMLGetProfileListRes { serverId = serverId, actTime = time, regPeriod = 900, parameterTreePath = new[] { obis }, valTime = time, status = 8, period_List = new[] { new SMLPeriodEntry { objName = obis, unit = 27, scaler = 0, valInteger32 = -5 } }, rawdata = new byte[] { 9 }, periodSignature = new byte[] { 3 } },
                new SMLGetProfilePackRes
                {
                    serverId = serverId, actTime = time, regPeriod = 900, parameterTreePath = new[] { obis },
                    header_List = new[] { new SMLProfObjHeaderEntry { objName = obis, unit = 30, scaler = -1 } },
                    period_List = new[] { new SMLProfObjPeriodEntry { valTime = time, status = 1, value_List = new[] { new SMLValueEntry { valUnsigned32 = 777, valueSignature = new byte[] { 5 } } }, periodSignature = new byte[] { 6 } } },
                    rawdata = new byte[] { 7 }, profileSignature = new byte[] { 8 },
                },
                new SMLGetListRes { serverId = serverId, valList = new[] { new SMLListEntry { objName = obis, smlList = new SMLListType { Item = new SMLTimestampedValue { smlTime = time, status8 = 1, valByteList = new byte[] { 1 } } } } } },
            };
            List<SML_Message> wire = bodies.Select(b => SMLTF.ToSMLMessage(new SMLMessage { transactionId = new byte[] { 1 }, groupNo = 0, abortOnError = 0, Item = b })).ToList();

            // The answers as a meter usually sends them: rawdata and every signature left out.
            var list = (SML_GetProfileListRes)wire[0].MessageBody.ChoiceObject;
            wire[0].MessageBody.SetChoiceObject(new SML_GetProfileListRes(list.ServerId, list.ActTime, list.RegPeriod, list.ParameterTreePath, list.ValTime, list.Status, list.PeriodList, null, null));
            var pack = (SML_GetProfilePackRes)wire[1].MessageBody.ChoiceObject;
            SML_ProfObjPeriodEntry period = pack.Period_List.ProfObjPeriodEntries[0];
            var values = new List_of_SML_ValueEntry(new List<SML_ValueEntry> { new SML_ValueEntry(period.ValueList.ValueListEntries[0].Value, null) });
            var periods = new List_of_SML_ProfObjPeriodEntry(new List<SML_ProfObjPeriodEntry> { new SML_ProfObjPeriodEntry(period.ValTime, period.Status, values, null) });
            wire[1].MessageBody.SetChoiceObject(new SML_GetProfilePackRes(pack.ServerId, pack.ActTime, pack.RegPeriod, pack.ParameterTreePath, pack.Header_List, periods, null, null));
            // An empty byte list in a timestamped value, written as the single byte 01.
            var listType = (SML_ListType)((SML_GetListRes)wire[2].MessageBody.ChoiceObject).ValList.ListEntries[0].Value.ChoiceObject;
            ((SML_TimestampedValue)listType.ChoiceObject).SmlSimpleValue.SetChoiceObject(new OctetString(new byte[0]));

            List<SMLMessage> back = Decode(new SML_File(wire).Encode().ToArray());

            var listRes = Assert.IsType<SMLGetProfileListRes>(back[0].Item);
            Assert.Equal(-5, listRes.period_List[0].valInteger32);
            Assert.Null(listRes.rawdata);
            Assert.Null(listRes.periodSignature);
            var packRes = Assert.IsType<SMLGetProfilePackRes>(back[1].Item);
            Assert.Equal(777u, packRes.period_List[0].value_List[0].valUnsigned32);
            Assert.Null(packRes.period_List[0].value_List[0].valueSignature);
            Assert.Null(packRes.period_List[0].periodSignature);
            Assert.Null(packRes.rawdata);
            Assert.Null(packRes.profileSignature);
            var timestamped = (SMLTimestampedValue)Assert.IsType<SMLGetListRes>(back[2].Item).valList[0].smlList.Item;
            Assert.Empty(timestamped.valByteList);
        }

        [Fact]
        public void Crc16_HasTheX25CheckValueByteSwappedAlsoBytewise()
        {
            byte[] check = Encoding.ASCII.GetBytes("123456789");
            var crc = new CRC16();
            crc.Reset();
            foreach (byte b in check)
            {
                crc.ComputeByte(b);
            }

            Assert.Equal(0x6E90, CRC16.Compute(check));
            Assert.Equal(0x6E90, crc.ComputeEnd());
            Assert.Equal(0x6E90, CRC16.Compute(new byte[] { 0xAA }.Concat(check).ToArray(), 1, 9));
        }

        [Fact]
        public void HexConversion_RoundTripsAndRejectsBadText()
        {
            Assert.Equal("00AB7F", new byte[] { 0x00, 0xAB, 0x7F }.ToHexNibbles());
            Assert.Equal(new byte[] { 0x00, 0xAB, 0x7F }, "00ab7F".ToByteArray());
            Assert.Throws<FormatException>(() => "ABC".ToByteArray());
            Assert.Throws<FormatException>(() => "0G".ToByteArray());
        }
    }
}
