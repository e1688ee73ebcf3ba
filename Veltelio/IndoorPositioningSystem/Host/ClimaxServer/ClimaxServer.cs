/*
 * Receives comma-separated device reports over UDP and keeps a line-based TCP connection with each
 * reporting unit, turning each report into alarms, positioning signals, device state and
 * last-contact updates. StartListeners opens, per chosen address, a UDP receive loop that queues
 * UdpResult items in ReceivedUdpPackets and pokes UdpPacketHandler, plus a TCP accept loop that
 * hands each connection to a HandleClient line reader. UdpPacketHandler drains that queue, parses
 * each datagram with GetClimaxInfo, acks it with AckPacket and dispatches RF data packets. Status
 * changes and last-contact reports go into two more queues, drained by DeviceStateChangeHandler
 * and DeviceReportHandler. A short-lived MemoryCache entry per packet CacheId drops repeats that
 * arrive from a different IP within three seconds.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Veltelio.IndoorPositioning;
using Veltelio.IndoorPositioning.Core;
using static Veltelio.IndoorPositioning.Logging;
using Veltelio.IndoorPositioningSystem.Host.Utils;
using Veltelio.IndoorPositioningSystem.Host.Utils.OperationContext;
using Veltelio.SmuxClient.Contracts;
using Veltelio.SmuxClient.Implementation.Extensions;
using Veltelio.UnityWebService.Client;
using Veltelio.Utils.CommonStd;
using Veltelio.Utils.CommonStd.ClrExtensions;
using Veltelio.Utils.CommonStd.Classes;
using Veltelio.Utils.CommonStd.Logging;
using Veltelio.Utils.CommonStd.Tasks;
using Veltelio.Utils.StringValidation;

namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer
{
   /// <summary>
   /// All state is static and shared by the listener tasks, the TCP readers and the three
   /// DoubleAsyncTask handlers; the packet handler passes work to the other two handlers only
   /// through the SlimBlockingQueue fields.
   /// </summary>
   public static class ClimaxServer
   {
      /// <summary>
      /// Actions counted as button presses. An RF packet from a device that is neither a known
      /// tracker nor a mounted device is logged at warning level when its action is one of these,
      /// and at debug level otherwise.
      /// </summary>
      private static readonly DeviceAction[] ButtonPresses =
      {
         DeviceAction.ButtonNormalPress,
         DeviceAction.ButtonLongPress,
         DeviceAction.ButtonCancelPress
      };

      /// <summary>
      /// Carries datagrams from the UDP receive loops to UdpPacketHandler. Each listener adds here
      /// and pokes the handler, which takes the whole backlog at once with TakeAll.
      /// </summary>
      private static readonly SlimBlockingQueue<UdpResult> ReceivedUdpPackets = new SlimBlockingQueue<UdpResult>();

      /// <summary>
      /// Every address chosen in StartListeners gets a UDP listener on UdpListenPort and a TCP
      /// listener on TcpListenPort.
      /// </summary>
      public const int UdpListenPort = 53076;
      public const int TcpListenPort = 53077;

      /// <summary>
      /// Null until the first packet with the Beacon action is handled, then holds the server time
      /// of that first one; it is not set again afterwards.
      /// </summary>
      public static DateTime? BeaconMessageReceived { get; private set; }

      #region Climax Datagram Udp

      /// <summary>
      /// Writes one decoded packet to the console in colors picked per RF device. The device id
      /// goes into the DeviceId set, its position in that set indexes a list of every console color
      /// except black, and dark backgrounds get white text. The previous console colors are
      /// restored afterwards so later output is not tinted.
      /// </summary>
      private static void DebugPacketPrinter(ClimaxData climaxPacket, UdpResult udpResult)
      {
         // With black removed the list has 15 entries, so position 0 and position 15 share a
         // background color.
         var colorList = Enum.GetValues(typeof(ConsoleColor)).Cast<ConsoleColor>().ToList();
         colorList.Remove(ConsoleColor.Black);

         var darkColorList = new List<ConsoleColor>();
         darkColorList.Add(ConsoleColor.Black);
         darkColorList.Add(ConsoleColor.DarkGray);
         darkColorList.Add(ConsoleColor.DarkBlue);
         darkColorList.Add(ConsoleColor.DarkGreen);
         darkColorList.Add(ConsoleColor.DarkRed);
         darkColorList.Add(ConsoleColor.Blue);

         DeviceId.Add(climaxPacket.RfDeviceId);

         // For example the device at position 16 gets 16 % 15 = 1, the second color in the list.
         var backgroundColor = colorList[DeviceId.ToList().IndexOf(climaxPacket.RfDeviceId) % colorList.Count];
         var foregroundColor = ConsoleColor.Black;

         // Black text would be unreadable on these backgrounds, so they get white; plain Blue is
         // in this list as well.
         if (darkColorList.Contains(backgroundColor))
            foregroundColor = ConsoleColor.White;

         var oldColor = Console.ForegroundColor;
         var oldBackgroundColor = Console.BackgroundColor;

         Console.BackgroundColor = backgroundColor;
         Console.ForegroundColor = foregroundColor;

         // Prints the raw datagram, the device position used for the color, and the packet as
         // indented JSON with enums written as names.
         Console.WriteLine($"{Encoding.ASCII.GetString(udpResult.Buffer, 0, udpResult.Buffer.Length)}" + "\r\n" +
                           $"{DeviceId.ToList().IndexOf(climaxPacket.RfDeviceId)}" + "\r\n" +
                           $"{JsonConvert.SerializeObject(climaxPacket, Formatting.Indented, new StringEnumConverter())}");

         Console.BackgroundColor = oldBackgroundColor;
         Console.ForegroundColor = oldColor;
      }

      /// <summary>
      /// Replies to the sender's endpoint with "&lt;sequence&gt;,ACK\r\n" over the shared
      /// ackClient, which is not bound to the listen port, so the reply leaves from a port the
      /// system assigns. Send failures are logged and swallowed, so one failed ack does not stop
      /// the handler loop.
      /// </summary>
      private static async Task AckPacket(IPEndPoint remoteEndPoint, string sequenceNumber)
      {
         try
         {
            var sendBytes = Encoding.ASCII.GetBytes($"{sequenceNumber},ACK\r\n");
            await ackClient.SendAsync(sendBytes, sendBytes.Length, remoteEndPoint);
         }
         catch (Exception e)
         {
            Logger.Exception(e, $"COULD NOT SEND UDP ACK TO: '{remoteEndPoint.Address}:{remoteEndPoint.Port}' for sequence: {sequenceNumber} Error: {e}");
         }
      }

      /// <summary>
      /// Parses one ASCII datagram into a ClimaxData, or returns null. A datagram is
      /// comma-separated fields starting with an integer sequence number; "seq,ACK" and "seq,NAK"
      /// give bare Ack or Nak packets, and an RF report needs at least nine fields that pass the
      /// format checks below. Datagrams failing the checks are logged as a warning; those that
      /// throw while being decoded are logged and sent as telemetry. Both return null, so the
      /// caller neither acks nor handles them.
      /// </summary>
      private static async Task<ClimaxData?> GetClimaxInfo(UdpResult udpResult)
      {
         var stringDatagram = Encoding.ASCII.GetString(udpResult.Buffer, 0, udpResult.Buffer.Length);

         try
         {
            // Trailing CR and LF are removed first so the last field compares cleanly, e.g.
            // "17,ACK\r\n" splits into "17" and "ACK".
            var parts = stringDatagram.TrimEnd('\r', '\n').Split(',');
            // A datagram with a single field or a non-numeric first field skips every branch and
            // reaches the warning at the end. The parsed integer is not kept: sequenceInteger is
            // reused below as scratch for type and action codes, and the original text is what
            // gets echoed in the ack.
            if (parts.Length > 1 && int.TryParse(parts[0], out int sequenceInteger))
            {
               var climaxPacket = new ClimaxData
               {
                  SequenceNumber = parts[0]
               };

               // ACK and NAK are matched case-insensitively through ToUpper and are checked before
               // RF parsing, so any further fields are ignored.
               if (parts.Length >= 2 && parts[1].ToUpper() == "ACK")
               {
                  climaxPacket.PacketType = PacketType.Ack;
                  return climaxPacket;
               }

               if (parts.Length >= 2 && parts[1].ToUpper() == "NAK")
               {
                  climaxPacket.PacketType = PacketType.Nak;
                  return climaxPacket;
               }

               // Field layout checked here: 1 a MAC address, 2 a hex RF payload of at least ten
               // chars, 3 to 5 two-char type, status and action strings, 6 an RSSI from 1 to 10, 7
               // a time with ':' and at least eight chars, 8 a date with '-' and at least ten
               // chars. Fields 9, 10 and 14 are optional and read further down.
               if (parts.Length >= 9 &&
                   StringValidation.GetMacAddress(parts[1], out var mac) &&
                   parts[2].Length >= 10 && parts[3].Length == 2 && parts[4].Length == 2 &&
                   parts[5].Length == 2 &&
                   int.TryParse(parts[6], out int rssi) && rssi >= 1 && rssi <= 10 &&
                   parts[7].Length >= 8 && parts[7].Contains(':') &&
                   parts[8].Length >= 10 && parts[8].Contains('-'))
               {
                  climaxPacket.PacketType = PacketType.RfData;
                  climaxPacket.Mac = mac;
                  // Ip and Port come from the datagram's source endpoint, not the payload; the
                  // handler later compares Ip to spot the same report arriving from another
                  // address.
                  climaxPacket.Ip = udpResult.RemoteEndPoint.Address.ToString();
                  climaxPacket.Port = udpResult.RemoteEndPoint.Port;
                  // The first six hex chars of field 2 are the RF device id, upper-cased so
                  // lookups against trackers and mounted devices match regardless of case; the
                  // next four chars hold a status byte and an action byte.
                  climaxPacket.RfDeviceId = parts[2].Substring(0, 6).ToUpper();
                  climaxPacket.RfDeviceTypeStatusAndAction = parts[2].Substring(6, 4);

                  // Convert.ToInt32 with base 16 throws on non-hex text, which lands in the catch
                  // below and makes the whole result null.
                  var statusByte = Convert.ToInt32(climaxPacket.RfDeviceTypeStatusAndAction.Substring(0, 2), 16);
                  var actionByte = Convert.ToInt32(climaxPacket.RfDeviceTypeStatusAndAction.Substring(2, 2), 16);

                    // The low nibble of the status byte becomes the RfStatus flags; for status
                    // byte 0x12 that is 0x2.
                    climaxPacket.RfDeviceStatus = (RfStatus) (statusByte & 0x0F);

                  // The type code joins the status byte's high nibble with the action byte's top
                  // two bits placed above it. Trace for payload chars "1281": status 0x12 gives
                  // (0x12 & 0xF0) >> 4 = 0x1, action 0x81 gives (0x81 & 0xC0) >> 2 = 0x20, so the
                  // code is 0x21, formatted as "21"; its action code is 0x81 & 0x3F = 0x01, the
                  // "1" case.
                  sequenceInteger = ((statusByte & 0xF0) >> 4) | ((actionByte & 0xC0) >> 2);
                  // Cases compare against ToString("X"), which is upper-case hex without leading
                  // zeros, so the label "11" means 0x11 (17) and "A" means 10.
                  switch (sequenceInteger.ToString("X"))
                  {
                     case "1": //Door/window sensor
                        climaxPacket.RfDeviceType = DeviceType.DoorContact;
                        // Inside each type, the low six bits of the action byte select the action;
                        // a code with no matching case leaves RfDeviceAction unassigned, while the
                        // type is still set.
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "1":
                              // The Bit3 status flag turns this one action code into a cancel
                              // instead of a normal press.
                              climaxPacket.RfDeviceAction = climaxPacket.RfDeviceStatus.Value.HasFlag(RfStatus.Bit3)
                                 ? DeviceAction.ButtonCancelPress
                                 : DeviceAction.ButtonNormalPress;
                              break;
                           case "2":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              break;
                           case "3":
                              climaxPacket.RfDeviceAction = DeviceAction.TestReport;
                              break;
                           case "4":
                              climaxPacket.RfDeviceAction = DeviceAction.Tamper;
                              break;
                        }

                        break;
                     case "2": //PT/OT button
                        climaxPacket.RfDeviceType = DeviceType.Gpt;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "11":
                              climaxPacket.RfDeviceAction = DeviceAction.ButtonNormalPress;
                              break;
                           case "12":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              // A report from this type may carry a four-char firmware string
                              // right after the ten-char payload prefix, at chars 10 to 13; when
                              // the payload is shorter, "0001" is recorded instead. A non-empty
                              // Firmware later makes DeviceReportHandler compare and possibly push
                              // the version.
                              climaxPacket.Firmware = parts[2].Length >= 14 ? parts[2].Substring(10, 4) : "0001";
                              break;
                           case "15":
                              climaxPacket.RfDeviceAction = DeviceAction.ButtonCancelPress;
                              break;
                           case "17":
                              climaxPacket.RfDeviceAction = DeviceAction.ButtonLongPress;
                              break;
                           case "19":
                              climaxPacket.RfDeviceAction = DeviceAction.Beacon;
                              break;
                        }

                        break;

                     case "3": //PIR
                        climaxPacket.RfDeviceType = DeviceType.Pir;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "1":
                              climaxPacket.RfDeviceAction = DeviceAction.Active;
                              break;
                           case "2":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              break;
                           case "3":
                              climaxPacket.RfDeviceAction = DeviceAction.TestReport;
                              break;
                           case "4":
                              climaxPacket.RfDeviceAction = DeviceAction.Tamper;
                              break;
                        }

                        break;

                     case "A": //Wearable button
                        climaxPacket.RfDeviceType = DeviceType.Wtr;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "1":
                              climaxPacket.RfDeviceAction = DeviceAction.ButtonNormalPress;
                              break;
                           case "2":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              break;
                           case "3":
                              climaxPacket.RfDeviceAction = DeviceAction.TestReport;
                              break;
                           case "4":
                              climaxPacket.RfDeviceAction = DeviceAction.Tamper;
                              break;
                           case "5":
                              climaxPacket.RfDeviceAction = DeviceAction.ButtonCancelPress;
                              break;
                        }

                        break;

                     // Type codes above 0xF, such as 0x11 here, only arise when the action byte's
                     // top two bits are non-zero, since those bits supply the 0x10 and 0x20 parts
                     // of the code.
                     case "11": //Pull Cord
                        climaxPacket.RfDeviceType = DeviceType.PullCord;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "1":
                              climaxPacket.RfDeviceAction = DeviceAction.Active;
                              break;
                        }

                        break;

                     case "21": //IO Detector
                        climaxPacket.RfDeviceType = DeviceType.Io;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "1":
                              // Same Bit3 split as the first type: set gives a cancel, clear gives
                              // a normal press.
                              climaxPacket.RfDeviceAction = climaxPacket.RfDeviceStatus.Value.HasFlag(RfStatus.Bit3)
                                 ? DeviceAction.ButtonCancelPress
                                 : DeviceAction.ButtonNormalPress;
                              break;
                           case "2":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              break;
                           case "3":
                              climaxPacket.RfDeviceAction = DeviceAction.TestReport;
                              break;
                           case "4":
                              climaxPacket.RfDeviceAction = DeviceAction.Tamper;
                              break;
                           case "5":
                              climaxPacket.RfDeviceAction = DeviceAction.Pulled;
                              break;
                        }

                        break;

                     case "30": //Switch 4
                        climaxPacket.RfDeviceType = DeviceType.Switch4;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "2C":
                              climaxPacket.RfDeviceAction = DeviceAction.Key1;
                              break;
                           case "2D":
                              climaxPacket.RfDeviceAction = DeviceAction.Key2;
                              break;
                           case "2E":
                              climaxPacket.RfDeviceAction = DeviceAction.Key3;
                              break;
                           case "2F":
                              climaxPacket.RfDeviceAction = DeviceAction.Key4;
                              break;
                        }
                        break;

                     case "31": //Wasser
                        climaxPacket.RfDeviceType = DeviceType.WaterSensor;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "1":
                              // For this type Bit3 maps to Restoreation rather than to a cancel
                              // press.
                              climaxPacket.RfDeviceAction = climaxPacket.RfDeviceStatus.Value.HasFlag(RfStatus.Bit3)
                                 ? DeviceAction.Restoreation
                                 : DeviceAction.ButtonNormalPress;
                              break;
                           case "2":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              break;
                           case "3":
                              climaxPacket.RfDeviceAction = DeviceAction.TestReport;
                              break;
                           case "4":
                              climaxPacket.RfDeviceAction = DeviceAction.Tamper;
                              break;
                        }
                        break;

                     case "3A": //Fall sensor
                        climaxPacket.RfDeviceType = DeviceType.FallSensor;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "1":
                              // For this type Bit3 selects Slient, otherwise PronePosition.
                              climaxPacket.RfDeviceAction = climaxPacket.RfDeviceStatus.Value.HasFlag(RfStatus.Bit3)
                                 ? DeviceAction.Slient
                                 : DeviceAction.PronePosition;
                              break;
                           case "2":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              break;
                           case "3":
                              climaxPacket.RfDeviceAction = DeviceAction.TestReport;
                              break;
                           case "4":
                              climaxPacket.RfDeviceAction = DeviceAction.Tamper;
                              break;
                           case "5":
                              climaxPacket.RfDeviceAction = DeviceAction.ButtonCancelPress;
                              break;
                        }
                        break;

                     case "2A": //Apple Watch
                        climaxPacket.RfDeviceType = DeviceType.HelpButton;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           // Action code 0 is handled only under this type; under every other type
                           // it matches no case.
                           case "0":
                              climaxPacket.RfDeviceAction = DeviceAction.Restoreation;
                              break;
                           case "1":
                              climaxPacket.RfDeviceAction = DeviceAction.Active;
                              break;
                           case "2":
                              climaxPacket.RfDeviceAction = DeviceAction.Report;
                              break;
                           case "5":
                              climaxPacket.RfDeviceAction = DeviceAction.Cancel;
                              break;
                        }
                        break;

                     // Panel packets decode only TestReport; the handler also uses the Panel type
                     // to check the sender's MAC against the one stored for its IP.
                     case "F": //Panel
                        climaxPacket.RfDeviceType = DeviceType.Panel;
                        sequenceInteger = actionByte & 0x3F;
                        switch (sequenceInteger.ToString("X"))
                        {
                           case "3":
                              climaxPacket.RfDeviceAction = DeviceAction.TestReport;
                              break;
                        }

                        break;

                     // A type code with no case gets Unknown for both type and action, unlike an
                     // unknown action under a known type, which leaves the action unassigned.
                     default:
                        climaxPacket.RfDeviceType = DeviceType.Unknown;
                        climaxPacket.RfDeviceAction = DeviceAction.Unknown;
                        break;
                  }

                  // The raw two-char fields 3 to 5 are kept as text beside the values decoded from
                  // the hex payload; nothing here checks that the two agree.
                  climaxPacket.DeviceType = parts[3];
                  climaxPacket.DeviceStatus = parts[4];
                  climaxPacket.DeviceAction = parts[5];
                  climaxPacket.Rssi = rssi;

                  // Time is hh:mm:ss with an optional fraction after a dot. A time field with
                  // fewer than two colons makes timeParts[2] throw, which the catch turns into a
                  // null result.
                  var timeParts = parts[7].Split(':');
                  var secondCombineParts = timeParts[2].Split('.');

                  // The date is read day first, then month, then year; an out-of-range combination
                  // makes the DateTime constructor throw and also ends in the catch.
                  var dateParts = parts[8].Split('-');
                  // If any part is not an integer, TimestampGmt is left unset but the packet is
                  // still returned.
                  if (int.TryParse(dateParts[0], out int day) &&
                      int.TryParse(dateParts[1], out int month) &&
                      int.TryParse(dateParts[2], out int year) &&
                      int.TryParse(timeParts[0], out int hours) &&
                      int.TryParse(timeParts[1], out int minutes) &&
                      int.TryParse(secondCombineParts[0], out int seconds))
                  {
                     // The value is built without a DateTimeKind, so its Kind is Unspecified.
                     climaxPacket.TimestampGmt = new DateTime(year, month, day, hours, minutes, seconds);
                     if (secondCombineParts.Length > 1 &&
                         int.TryParse(secondCombineParts[1], out int milliseconds))
                     {
                        // The fraction is re-read as a decimal, so its digit count matters:
                        // "45.25" adds 0.25 s and "45.5" adds 0.5 s, not 5 ms. InvariantCulture
                        // keeps '.' as the separator whatever the server locale.
                        climaxPacket.TimestampGmt = climaxPacket.TimestampGmt.Value.AddSeconds(double.Parse($"0.{secondCombineParts[1]}",
                           CultureInfo.InvariantCulture));
                     }
                  }

                  if (parts.Length >= 10)
                  {
                     // Only "ANTOUT" and "ANTIN" in any case change Antenna; other text keeps the
                     // value it had. The handler looks up a beacon only for Outdoor or Indoor.
                     climaxPacket.Antenna = parts[9].ToUpper() switch
                     {
                        "ANTOUT" => Antenna.Outdoor,
                        "ANTIN" => Antenna.Indoor,
                        _ => climaxPacket.Antenna
                     };
                  }

                  // A non-numeric field 10 leaves SignalStrength unset; on a beacon packet for a
                  // tracker the handler treats a missing or zero value as unreadable and skips the
                  // packet.
                  if (parts.Length >= 11 && int.TryParse(parts[10], out int signalStrength))
                  {
                     climaxPacket.SignalStrength = signalStrength;
                  }

                  if (parts.Length >= 15)
                  {
                     // Field 14 "AR" or "AF" sets a restored or failure antenna state, which the
                     // handler reports as telemetry when a beacon matches.
                     climaxPacket.AntennaState = parts[14].ToUpper() switch
                     {
                        "AR" => AntennaState.Restored,
                        "AF" => AntennaState.Failure,
                        _ => climaxPacket.AntennaState
                     };
                  }

                  return climaxPacket;
               }
            }
         }
         catch (Exception e)
         {
            // Decoding errors such as bad hex, missing time parts or an impossible date end here;
            // the datagram text and sender are logged and sent as trace telemetry.
            Logger.Exception(e,
               $"COULD NOT READ UDP PACKET: '{stringDatagram}' From: '{udpResult.RemoteEndPoint.Address}:{udpResult.RemoteEndPoint.Port}'");

            await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo("ReadClimaxUdp")
            {
               SeverityLevel = TraceSeverityLevel.Error,
               Properties = new Dictionary<string, string>
               {
                  {"stringDatagram", stringDatagram},
                  {"Address", udpResult.RemoteEndPoint.Address.ToString()},
                  {"Port", udpResult.RemoteEndPoint.Port.ToString()},
               },
               TelemetryType = TelemetryType.Trace
            });

            return null;
         }

         // Reached when the datagram is neither ACK, NAK nor an RF report passing every format
         // check.
         Logger.Warning(
            $"COULD NOT READ UDP PACKET: '{stringDatagram}' From: '{udpResult.RemoteEndPoint.Address}:{udpResult.RemoteEndPoint.Port}'");
         return null;
      }

      /// <summary>
      /// One received datagram with its sender. ReceivedUtc is stamped when the listener builds it,
      /// before the datagram waits in the queue, and becomes the last-contact time reported for the
      /// device.
      /// </summary>
      private class UdpResult
      {
         public UdpResult(byte[] buffer, IPEndPoint remoteEndPoint)
         {
            Buffer = buffer;
            RemoteEndPoint = remoteEndPoint;
            ReceivedUtc = ServerTime.UtcNow;
         }

         public DateTime ReceivedUtc { get; }
         public byte[] Buffer { get; }
         public IPEndPoint RemoteEndPoint { get; }
      }

      /// <summary>
      /// Launches the listening loops and returns once they are started; each loop runs as a
      /// background task until a socket error ends it. On Linux one wildcard address covers every
      /// interface; elsewhere each address from LocalIpCache gets its own UDP and TCP listener. A
      /// failure while fetching the addresses is logged and leaves no listener running.
      /// </summary>
      public static async Task StartListeners()
      {
         try
         {
            // Sets the packet handler's AutoPoke interval to five seconds before any datagram is
            // queued.
            UdpPacketHandler.AutoPoke = TimeSpan.FromSeconds(5);

            var ipList = new List<IPAddress>();

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
               ipList.Add(IPAddress.Any);
            }
            else
            {
               ipList = (await Utils.LocalIpCache.LocalIps.GetValueAsync()).ToList();
            }

            foreach (var ip in ipList)
            {
               AsyncHelper.RunBackgroundTask(async () =>
               {
                  // The lambda captures the foreach variable ip, which is a fresh variable per
                  // iteration, so each task binds its own address.
                  var receiveEndpoint = new IPEndPoint(ip, UdpListenPort);
                  UdpClient? listener = null;

                  try
                  {
                     // If the port is already bound on this address the constructor throws a
                     // SocketException, which is logged below and leaves this address without UDP.
                     listener = new UdpClient(receiveEndpoint);
                     while (true)
                     {
                        // Each datagram is wrapped in a UdpResult and queued; the callback pokes
                        // UdpPacketHandler so parsing and acking happen off this loop, which goes
                        // straight back to receiving.
                        var result = await listener.ReceiveAsync();
                        ReceivedUdpPackets.Add(new UdpResult(result.Buffer, result.RemoteEndPoint), result =>
                        {
                           UdpPacketHandler.Poke();
                        });
                     }
                  }
                  catch (SocketException exception)
                  {
                     // A SocketException ends this address's receive loop after logging; finally
                     // closes the socket either way, and this address receives no more UDP until
                     // StartListeners runs again.
                     Logger.Exception(exception, $"Error receiving Udp Packets: {exception.Message}");
                  }
                  finally
                  {
                     listener?.Close();
                  }
               });

               AsyncHelper.RunBackgroundTask(() =>
               {
                  // AcceptTcpClient blocks this background task; counter numbers accepted
                  // connections per address starting at 1 and is passed on for the connect and
                  // disconnect log lines.
                  var listener = new TcpListener(ip, TcpListenPort);
                  TcpClient? client = null;
                  try
                  {
                     var counter = 0;
                     listener.Start();

                     while (true)
                     {
                        counter++;
                        client = listener.AcceptTcpClient();
                        // Each connection gets its own HandleClient whose reading runs as a
                        // separate background task, so the accept loop can take the next client at
                        // once.
                        new HandleClient().StartClient(client, counter);
                     }
                  }
                  catch (SocketException exception)
                  {
                     Logger.Exception(exception, $"Error receiving TCP Clients: {exception.Message}");
                  }
                  finally
                  {
                     client?.Close();
                     listener.Stop();
                  }
               });
            }
         }
         catch (Exception e)
         {
            Logger.Exception(e, $"Error starting Climax server: {e.Message}");
         }
      }

      /// <summary>
      /// Reads CRLF-terminated ASCII lines from one TCP connection, answers "OK\r\n" to each
      /// command line, and registers the connection's stream with ClimaxDeviceAdmin and with
      /// matching beacons once a MAC command arrives.
      /// </summary>
      private class HandleClient
      {
         private BufferedNetworkStream? _clientNetworkStream;
         private int _bufferSize;
         private int _clientNo;
         private EndPoint? _client;

         /// <summary>
         /// Captures the stream, buffer size, number and remote endpoint before starting Read in
         /// the background; Read relies on these fields, so they must be set first.
         /// </summary>
         public void StartClient(TcpClient inClientSocket, int clientNo)
         {
            _clientNetworkStream = new BufferedNetworkStream(inClientSocket);
            _bufferSize = inClientSocket.ReceiveBufferSize;
            _clientNo = clientNo;
            _client = inClientSocket.Client.RemoteEndPoint;

            AsyncHelper.RunBackgroundTask(async () => { await Read(); });
         }

         /// <summary>
         /// Each outer pass takes exactly one complete line out of requestBuilder, reading more
         /// bytes only while no CRLF is buffered, so several lines arriving in one read are handled
         /// one per pass. A zero-byte read or an unreadable stream ends both loops, and
         /// unterminated text still buffered is dropped. The stream is disposed however reading
         /// stops.
         /// </summary>
         private async Task Read()
         {
            Logging.Log.Invoke($"Climax client {_client} connected, as connection number {_clientNo}");
            var clientMac = "Unknown";

            try
            {
               // The read buffer matches the socket's receive buffer size captured in StartClient.
               var request = new byte[_bufferSize];
               var nextLineInBuffer = true;
               var requestBuilder = "";
               var lastLine = "";

               while (nextLineInBuffer)
               {
                  var nextLineToProcessFound = true;
                  while (nextLineToProcessFound)
                  {
                     if (requestBuilder.IndexOf("\r\n", StringComparison.InvariantCulture) < 0)
                     {
                        var bytesRead = await _clientNetworkStream.ReadAsync(request, 0, request.Length);
                        // On end of stream both flags drop; the empty decode below adds nothing,
                        // no CRLF is found, and both loops exit.
                        if (!_clientNetworkStream.CanRead || bytesRead == 0)
                        {
                           nextLineInBuffer = false;
                           nextLineToProcessFound = false;
                        }

                        // Encoding.ASCII turns any byte above 0x7F into '?', so only ASCII text
                        // survives intact.
                        requestBuilder += Encoding.ASCII.GetString(request, 0, bytesRead);
                     }

                     var requestBuilderIndexOfDoubleChar = requestBuilder.IndexOf("\r\n", StringComparison.InvariantCulture);
                     if (requestBuilderIndexOfDoubleChar >= 0)
                     {
                        // For buffered text "MAC:X\r\nMAC:Y\r\n" this takes "MAC:X" and leaves
                        // "MAC:Y\r\n" for the next pass, which then needs no read.
                        lastLine = requestBuilder.Substring(0, requestBuilderIndexOfDoubleChar);
                        requestBuilder = requestBuilder.Remove(0, requestBuilderIndexOfDoubleChar + 2);
                        nextLineToProcessFound = false;
                     }
                  }

                  //Skip loop if the client disconnected unexpected...
                  if (!nextLineInBuffer)
                     continue;

                  // Each line is handled inside a DisposableOperationId scope that the using
                  // disposes on every way out, including the continue statements.
                  using (new DisposableOperationId())
                  {
                     // "<OK>" lines are ignored and "<ERROR>" lines only logged; neither gets an
                     // answer, because continue skips the OK written at the end, as it does for
                     // too-short lines.
                     if (lastLine.StartsWith("<OK>"))
                     {
                        continue;
                     }
                     else if (lastLine.StartsWith("<ERROR>", StringComparison.InvariantCultureIgnoreCase))
                     {
                        LogError.Invoke($"Tcp error message from {_client} '{lastLine}'");
                        continue;
                     }
                     // A command needs at least one ':'. Everything after the first ':' is split
                     // again on ':' and only args[0] is used, so "MAC:AABBCCDDEEFF" passes the
                     // whole value, while a colon-separated MAC passes only its first group.
                     var cmd = lastLine.Split(':');
                     if (cmd.Length < 2)
                     {
                        LogError.Invoke($"Got to short command '{lastLine}'", IpsLogLevel.debug);
                        continue;
                     }

                     // Command names compare case-insensitively through ToUpper; MAC is the only
                     // one handled, and any other is logged as unknown but still answered with OK.
                     var command = cmd[0].ToUpper();
                     var args = cmd.Skip(1).ToList();

                     switch (command)
                     {
                        case "MAC":
                           // If the MAC does not parse, nothing is registered, yet the OK reply is
                           // still sent.
                           if (StringValidation.GetMacAddress(args[0], out var mac))
                           {
                              clientMac = mac;
                              // The colon-free form is what the admin calls and the beacon key
                              // prefix match below receive.
                              var macOnShortUpperFormat = mac.Replace(":", "");

                              // Registers this connection's stream under the colon-free MAC
                              // together with the remote IP, or null when the endpoint is not an
                              // IPEndPoint.
                              ClimaxDeviceAdmin.ReportTcpConnectionOk(macOnShortUpperFormat, (_client as IPEndPoint)?.Address.ToString(), _clientNetworkStream);

                              // Only records with an Id produce a write: PoE units and
                              // non-controller Pwsr units write a device state change with IP and
                              // firmware, Pwsr controllers write a controller state change, and
                              // other models write nothing.
                              var infoDb = ClimaxDeviceAdmin.GetDeviceInfo(macOnShortUpperFormat);
                              if (infoDb?.Id != null)
                              {
                                 if (infoDb.ClimaxModel == ClimaxDeviceItem.ClimaxType.PoE)
                                 {
                                    await Program.TrafficServerClient.WriteDeviceStateChangesAsync(
                                       infoDb.Id.Value, ServerTime.UtcNow, null, null, null, null, infoDb.Ip, infoDb.FirmwareVersion);
                                 }
                                 else if (infoDb.ClimaxModel == ClimaxDeviceItem.ClimaxType.Pwsr)
                                 {
                                    if (infoDb.IsController)
                                    {
                                       await Program.TrafficServerClient.WriteControllerStateChangedAsync(
                                          infoDb.Id.Value, ServerTime.UtcNow, infoDb.Ip,
                                          infoDb.FirmwareVersion);
                                    }
                                    else
                                    {
                                       await Program.TrafficServerClient.WriteDeviceStateChangesAsync(
                                          infoDb.Id.Value,
                                          ServerTime.UtcNow,
                                          null, null, null, null,
                                          infoDb.Ip,
                                          infoDb.FirmwareVersion);
                                    }
                                 }
                              }

                              // Every beacon whose key starts with the colon-free MAC is bound to
                              // this stream, so several beacons with that prefix share one
                              // connection; those seen before get their last-seen time written
                              // again.
                              var antennas = Program.Ips.AllBeacons?.Where(x => x.Key.StartsWith(macOnShortUpperFormat));
                              if (antennas != null)
                              {
                                 foreach (var antenna in antennas)
                                 {
                                    antenna.Value.ClimaxTcpClient = _clientNetworkStream;
                                    if (antenna.Value.LastSeen != null)
                                    {
                                       await Program.TrafficServerClient.WriteDeviceStateChangesAsync(antenna.Value.Guid,
                                          antenna.Value.LastSeen.Value);
                                    }
                                 }
                              }
                           }
                           break;
                        default:
                           Logger.Error($"Unknown tcp command received '{lastLine}', from client: '{_client}'.");
                           break;
                     }


                     // Every command line that reaches this point, known or not, gets an OK.
                     var messageBuffer = "OK\r\n";
                     var messageBytes = Encoding.ASCII.GetBytes(messageBuffer);

                     // Written synchronously on the same stream the reader uses; an IOException
                     // here ends the connection through the catch below.
                     _clientNetworkStream.Write(messageBytes, 0, messageBytes.Length);
                  }
               }
            }
            catch(IOException e)
            {
               // An IOException is treated as an ordinary disconnect and logged without a stack
               // trace; any other exception is logged as an error. Both end the connection.
               Logging.Log.Invoke($"Climax client {_client} Mac:{clientMac} IOError, will disconnect Error: {e.Message}");
            }
            catch (Exception e)
            {
               Logger.Exception(e, $"TCP read error, for client: '{_client}' Mac:{clientMac} Error: {e.Message}");
            }
            finally
            {
               // Runs on every exit, so the stream object handed to ClimaxDeviceAdmin and to
               // beacons by a MAC command is disposed here as well.
               _clientNetworkStream.Dispose();
               Logging.Log.Invoke($"Climax client {_client} Mac:{clientMac} connection number {_clientNo} disconnected");
            }
         }
      }

      #endregion

      #region Central

      /// <summary>
      /// One status change queued for DeviceStateChangeHandler; OldState is the status the device
      /// held before this packet and may be null.
      /// </summary>
      private class StatusUpdate
      {
         public RfStatus? OldState { get; set; }
         public RfStatus NewState { get; set; }
         public StatusDevice? Device { get; set; }
      }

      /// <summary>
      /// Identity and zone data copied when the change is queued, so the handler reports the values
      /// the tracker had when the packet arrived; mounted devices leave the zone fields empty.
      /// </summary>
      private class StatusDevice
      {
         public string? Id { get; set; }
         public string? Name { get; set; }
         public Guid UnityDeviceId { get; set; }
         public Guid? TriggerZoneId { get; set; }
         public string? TriggerZoneName { get; set; }
         public Guid? ZoneId { get; set; }
      }

      /// <summary>
      /// Filled by UdpPacketHandler when a tracker's or mounted device's status changes, and
      /// drained by DeviceStateChangeHandler.
      /// </summary>
      private static readonly SlimBlockingQueue<StatusUpdate> ReceivedDeviceStateChange = new SlimBlockingQueue<StatusUpdate>();
      /// <summary>
      /// Last-contact reports for trackers and mounted devices, drained in batches by
      /// DeviceReportHandler.
      /// </summary>
      private static readonly SlimBlockingQueue<LastReport> ReportLastContact = new SlimBlockingQueue<LastReport>();
      /// <summary>
      /// Last firmware version pushed per device id, so an unchanged version is not sent again;
      /// only DeviceReportHandler reads and writes it.
      /// </summary>
      private static readonly Dictionary<Guid, string> FirmwareCache = new Dictionary<Guid, string>();

      /// <summary>
      /// Drains all queued status changes in order. Each one first raises an alarm, with the
      /// SensorBatteryLow state when the new flags include BatteryLow and the IPSTriggered state
      /// otherwise. A change whose old status already had Tamper stops there; otherwise a Tamper
      /// flag in the new status also raises a SabotageTriggered alarm to all report targets.
      /// </summary>
      private static readonly DoubleAsyncTask DeviceStateChangeHandler = new DoubleAsyncTask(async () =>
      {
         var updates = ReceivedDeviceStateChange.TakeAll();
         if (updates != null)
         {
            foreach (var statusChange in updates)
            {
               if (statusChange.NewState.HasFlag(RfStatus.BatteryLow))
               {
                  await Program.ReportAlarmToWorld(statusChange.Device.Id, statusChange.Device.Name,
                     AlarmStateCodes.SensorBatteryLow, GuidType.Device, statusChange.Device.UnityDeviceId,
                     AlarmTypeCodes.SensorBatteryLow,
                     new ReportAlarmData
                     {
                        TriggerDeviceId = statusChange.Device.UnityDeviceId,
                        TriggerZoneId = statusChange.Device.TriggerZoneId,
                        TriggerZoneName = statusChange.Device.TriggerZoneName,
                        ZoneId = statusChange.Device.ZoneId
                     });
               }
               else
               {
                  await Program.ReportAlarmToWorld(statusChange.Device.Id, statusChange.Device.Name,
                     AlarmStateCodes.IPSTriggered, GuidType.Device, statusChange.Device.UnityDeviceId,
                     AlarmTypeCodes.SensorBatteryLow,
                     new ReportAlarmData
                     {
                        TriggerDeviceId = statusChange.Device.UnityDeviceId,
                        TriggerZoneId = statusChange.Device.TriggerZoneId,
                        TriggerZoneName = statusChange.Device.TriggerZoneName,
                        ZoneId = statusChange.Device.ZoneId
                     });
               }

               // Keeps a device that stays tampered from raising the sabotage alarm again on every
               // later status change; only the change into Tamper raises it.
               if (statusChange.OldState.HasValue)
               {
                  if (statusChange.OldState.Value.HasFlag(RfStatus.Tamper))
                  {
                     //We trigger the tamper alarm with all the others as test alarm, so skip this if device was already in this state..
                     continue;
                  }
               }

               if (statusChange.NewState.HasFlag(RfStatus.Tamper))
               {
                  await Program.ReportAlarmToWorld(statusChange.Device.Id, statusChange.Device.Name,
                     AlarmStateCodes.On, GuidType.Device, statusChange.Device.UnityDeviceId,
                     AlarmTypeCodes.SabotageTriggered,
                     new ReportAlarmData
                     {
                        TriggerDeviceId = statusChange.Device.UnityDeviceId,
                        TriggerZoneId = statusChange.Device.TriggerZoneId,
                        TriggerZoneName = statusChange.Device.TriggerZoneName,
                        ZoneId = statusChange.Device.ZoneId
                     },
                     Program.ReportTarget.All, true);
               }
            }
         }
      });

      /// <summary>
      /// Drains queued last-contact reports, sends one state update per device, and pushes changed
      /// firmware versions in a single request. Example: a batch for one device holds a report at
      /// time A with firmware "0002" and a later one at time B without firmware; the state write
      /// uses B and its signal strength, while "0002" from A is sent if the cache holds another
      /// value or nothing.
      /// </summary>
      private static readonly DoubleAsyncTask DeviceReportHandler = new DoubleAsyncTask(async () =>
      {
         var updates = ReportLastContact.TakeAll();
         if (updates != null)
         {
            var firmwareReports = new List<DeviceInformation>();
            // Grouping collapses many packets from one device in a batch into a single state
            // write.
            foreach (var update in updates.GroupBy(x => x.DeviceId))
            {
               // Picks the first report carrying the latest receive time; on a tie the earliest
               // queued one wins.
               var latest = update.First(x => x.LastContactUdp == update.Max(a => a.LastContactUdp));
               await Program.TrafficServerClient.WriteDeviceStateChangesAsync(update.Key, latest.LastContactUdp, signalStrength: latest.SignalStrength);

               if (update.Any(x => !string.IsNullOrEmpty(x.Firmware)))
               {
                  //Update firmware action telemetry
                  foreach (var fwReport in update.Where(x => !string.IsNullOrEmpty(x.Firmware)))
                  {
                     // Each firmware-bearing report is sent as its own trace, even when the
                     // version has not changed.
                     await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo("ClimaxFirmwareUpdate")
                     {
                        TelemetryType = TelemetryType.Trace,
                        SeverityLevel = TraceSeverityLevel.Error,
                        Properties = new Dictionary<string, string>
                        {
                           {"Pendent Device Id", fwReport.DeviceId.ToString()},
                           {"Report Time", fwReport.LastContactUdp.ToString()},
                           {"Firmware", fwReport.Firmware},
                        }
                     });
                  }

                  //Set cache if diffrent
                  var fw = update.OrderByDescending(x => x.LastContactUdp).First(x => !string.IsNullOrEmpty(x.Firmware));
                  // Only the newest report that carries firmware is compared; a device missing
                  // from the cache always counts as changed.
                  var cached = FirmwareCache.TryGetValue(update.Key, out var value);
                  // Reads as "not cached, or cached with a different value", since && binds
                  // tighter than ||.
                  if (cached && value != fw.Firmware || !cached)
                  {
                     firmwareReports.Add(new DeviceInformation
                     {
                        DeviceId = update.Key,
                        FirmwareVersion = fw.Firmware
                     });
                  }
               }
            }

            if (firmwareReports.Any())
            {
               // The cache is updated only after this call returns, so if it throws, the same
               // versions still count as changed in the next batch.
               await Program.ApiDevicesClient.UpdateInformationAsync(new UpdateDevicesInformationRequest
               {
                  DeviceInformation = firmwareReports
               });

               firmwareReports.ForEach(x => FirmwareCache[x.DeviceId] = x.FirmwareVersion);
            }

           // Runs only when a batch was taken, keeping this run of the handler busy for ten
           // seconds before it finishes.
           await Task.Delay(TimeSpan.FromSeconds(10));
         }
      });

      #endregion

      #region Persistent

      /// <summary>
      /// Maps each packet's CacheId to the IP that last reported it; entries expire
      /// HandlerMessageHubTimeout after they are set.
      /// </summary>
      private static readonly MemoryCache MemoryCache = new MemoryCache(new MemoryCacheOptions());
      /// <summary>
      /// A report for the same CacheId from another IP within three seconds of the stored one is
      /// dropped as a duplicate.
      /// </summary>
      private static readonly TimeSpan HandlerMessageHubTimeout = TimeSpan.FromSeconds(3);

      /// <summary>
      /// Drains the datagram queue and handles each datagram under its own operation id: parse,
      /// ack, then for RF data drop cross-IP repeats, look up the tracker, mounted device and
      /// beacon, act on the decoded action, queue status and last-contact updates, and record UDP
      /// contact for the sender's IP. Errors after parsing are logged and sent as telemetry, and
      /// handling goes on with the next datagram.
      /// </summary>
      private static readonly DoubleAsyncTask UdpPacketHandler = new DoubleAsyncTask(async () =>
      {
         var batch = ReceivedUdpPackets.TakeAll();
         if (batch != null)
         {
            foreach (var udpResult in batch)
            {
               using (new DisposableOperationId())
               {
                  // A null result means the datagram was not understood; it is neither acked nor
                  // handled.
                  var climaxPacket = await GetClimaxInfo(udpResult);

                  if (climaxPacket != null)
                  {
                     try
                     {
                        // Every parsed packet, Ack and Nak ones included, is acked before any
                        // handling, so a packet later dropped as a duplicate has still been
                        // acknowledged.
                        await AckPacket(udpResult.RemoteEndPoint, climaxPacket.SequenceNumber);

                        if (climaxPacket.PacketType == PacketType.RfData)
                        {
                           // Beacon and TestReport packets bypass the duplicate check, so they are
                           // handled even when another IP reported the same CacheId moments
                           // before.
                           if (climaxPacket.RfDeviceAction != DeviceAction.Beacon && climaxPacket.RfDeviceAction != DeviceAction.TestReport)
                           {
                              if (MemoryCache.TryGetValue(climaxPacket.CacheId, out string ipInCache))
                              {
                                 // Example: a press arrives from IP A, then the same CacheId from
                                 // IP B one second later; the entry still holds A, so B's copy is
                                 // skipped, and A keeps its original expiry because the Set below
                                 // is not reached.
                                 if (ipInCache != climaxPacket.Ip)
                                 {
                                    //We got a message just recently from this device on a diffrent ip, ignoring this message as it is probably just a delayed duplicate...
                                    continue;
                                 }
                              }
                           }

                           // Set for every RF packet not skipped, beacons included, restarting the
                           // three-second expiry from now.
                           MemoryCache.Set(climaxPacket.CacheId, climaxPacket.Ip, ServerTime.UtcNow + HandlerMessageHubTimeout);

                           //Find Tracker
                           var tracker = Program.Ips.Trackers?.SingleOrDefault(x => x.Value.Id == climaxPacket.RfDeviceId).Value!;

                           //Find MountedDevice
                           var mountedDeviceResult = Program.Ips.MountedDevices?.SingleOrDefault(x => x.Value.Id == climaxPacket.RfDeviceId);
                           // SingleOrDefault throws when more than one tracker or mounted device
                           // has this RfDeviceId, which the catch below logs, ending handling of
                           // this datagram.
                           var mountedDevice = mountedDeviceResult?.Value;

                           //Find Beacon
                           Beacon? beaconResult;
                           // A beacon id is the colon-free upper-case MAC followed by "O" for the
                           // outdoor antenna or "I" for the indoor one, e.g. MAC
                           // "AA:BB:CC:DD:EE:FF" outdoor matches ids starting "AABBCCDDEEFFO". Any
                           // other Antenna value looks up no beacon.
                           switch (climaxPacket.Antenna)
                           {
                              case Antenna.Outdoor:
                                 beaconResult = Program.Ips.AllBeacons?.Values.SingleOrDefault(x =>
                                    x.Id.ToUpper().StartsWith($"{climaxPacket.Mac.Replace(":", "").ToUpper()}O"));
                                 break;

                              case Antenna.Indoor:
                                 beaconResult = Program.Ips.AllBeacons?.Values.SingleOrDefault(x =>
                                    x.Id.ToUpper().StartsWith($"{climaxPacket.Mac.Replace(":", "").ToUpper()}I"));
                                 break;

                              default:
                                 beaconResult = null;
                                 break;
                           }

                           // Button actions raise an alarm on the tracker; a press from a device
                           // that is not a tracker raises nothing here but still reaches EventFx
                           // below.
                           switch (climaxPacket.RfDeviceAction)
                           {
                              case DeviceAction.ButtonNormalPress:
                                 if (tracker != null)
                                 {
                                    await Program.Ips.TriggerAlarmOnDevice(tracker.Id,
                                       EventTriggerAction.EmergencyPressed);
                                 }
                                 break;

                              case DeviceAction.ButtonLongPress:
                                 if (tracker != null)
                                 {
                                    await Program.Ips.TriggerAlarmOnDevice(tracker.Id,
                                       EventTriggerAction.EmergencyLongPressed);
                                 }
                                 break;

                              case DeviceAction.ButtonCancelPress:
                                 if (tracker != null)
                                 {
                                    await Program.Ips.TriggerAlarmOnDevice(tracker.Id,
                                       EventTriggerAction.EmergencyCanceled);
                                 }
                                 break;

                              // Beacon packets mark the matched beacon as seen and, when the RF id
                              // is a tracker, feed the signal strength measured through that
                              // beacon into the door check and the positioning update.
                              case DeviceAction.Beacon:
                                 if (BeaconMessageReceived == null)
                                    BeaconMessageReceived = ServerTime.UtcNow;

                                 //This is a message from a beacon. Signal Strength will be that of the beacon...
                                 if (beaconResult != null)
                                 {
                                    //Beacons are very important for updating online status of a beacon...
                                    beaconResult.AddOrUpdateSeenAndFirstSeen();

                                    if (tracker != null)
                                    {
                                       // A missing or zero signal strength cannot be used; the
                                       // packet is logged in full and continue skips everything
                                       // below for it, including EventFx, status updates and the
                                       // UDP contact report.
                                       if (climaxPacket.SignalStrength == null || climaxPacket.SignalStrength == 0)
                                       {
                                          Logging.Log.Invoke(
                                             $"Unable to interpret signal strength in climax udp packet from: " +
                                             $"Ip: '{climaxPacket.Ip}' " +
                                             $"Port: '{climaxPacket.Port}' " +
                                             $"Mac: '{climaxPacket.Mac}' " +
                                             $"Antenna: '{climaxPacket.Antenna}'  " +
                                             $"PacketType: '{climaxPacket.PacketType}'  " +
                                             $"RfDeviceAction: '{climaxPacket.RfDeviceAction}' " +
                                             $"RfDeviceId: '{climaxPacket.RfDeviceId}' " +
                                             $"RfDeviceType: '{climaxPacket.RfDeviceType}' " +
                                             $"RfDeviceStatus: '{climaxPacket.RfDeviceStatus}' " +
                                             $"SignalStrength: '{climaxPacket.SignalStrength}' " +
                                             $"Rssi: '{climaxPacket.Rssi}' " +
                                             $"TimestampGmt: '{climaxPacket.TimestampGmt}' " +
                                             $"SequenceNumber: '{climaxPacket.SequenceNumber}' " +
                                             $"RfDeviceTypeStatusAndAction: '{climaxPacket.RfDeviceTypeStatusAndAction}'"
                                             );
                                          continue;
                                       }

                                       // The door check runs before the positioning update, both
                                       // with the same beacon, tracker and signal value.
                                       Program.DoorMan.ShouldYouChangeStateOnClimaxDoor(beaconResult, tracker, climaxPacket.SignalStrength.Value);
                                       await Program.Ips.OnDeviceSignalUpdate(
                                          new Veltelio.IndoorPositioning.IndoorPositioning.DeviceSignalUpdate
                                          {
                                             Id = tracker.Id,
                                             ParentId = beaconResult.Id,
                                             Signal = climaxPacket.SignalStrength.Value
                                          });
                                    }
                                 }

                                 break;
                           }

                           // Called for every RF packet reaching this point, with a null
                           // mountedDevice when the RF id is not a mounted device, and with
                           // whatever action was decoded.
                           await Program.EventFx.ReceiveAction(mountedDevice, climaxPacket.RfDeviceAction,
                              climaxPacket.RfDeviceType, climaxPacket.RfDeviceId);

                           // A change is queued only when the status differs from the one stored
                           // on the tracker, and the new one is then stored, so repeated packets
                           // with the same status queue nothing.
                           if (tracker != null)
                           {
                              //Fire status update
                              if (climaxPacket.RfDeviceStatus != null &&
                                  tracker.ClimaxState != climaxPacket.RfDeviceStatus)
                              {
                                 ReceivedDeviceStateChange.Add(new StatusUpdate
                                 {
                                    Device = new StatusDevice
                                    {
                                       Id = tracker.Id,
                                       UnityDeviceId = tracker.UnityDeviceId,
                                       Name = tracker.Name,
                                       TriggerZoneId = tracker.CurrentZone.Value?.Id,
                                       TriggerZoneName = tracker.CurrentZone.Value?.Name,
                                       ZoneId = tracker.DevicePlacementZoneId
                                    },
                                    OldState = tracker.ClimaxState,
                                    NewState = climaxPacket.RfDeviceStatus.Value
                                 }, result =>
                                 {
                                    DeviceStateChangeHandler.Poke();
                                 });
                                 tracker.ClimaxState = climaxPacket.RfDeviceStatus;
                              }
                           }

                           // Same rule for mounted devices, without zone data; an RF id that is
                           // both a tracker and a mounted device queues two updates.
                           if (mountedDevice != null)
                           {
                              if (climaxPacket.RfDeviceStatus != null &&
                                  mountedDevice.ClimaxState != climaxPacket.RfDeviceStatus)
                              {
                                 ReceivedDeviceStateChange.Add(new StatusUpdate
                                 {
                                    Device = new StatusDevice
                                    {
                                       Id = mountedDevice.Id,
                                       UnityDeviceId = mountedDevice.UnityDeviceId,
                                       Name = mountedDevice.Name
                                    },
                                    OldState = mountedDevice.ClimaxState,
                                    NewState = climaxPacket.RfDeviceStatus.Value
                                 }, result =>
                                 {
                                    DeviceStateChangeHandler.Poke();
                                 });
                                 mountedDevice.ClimaxState = climaxPacket.RfDeviceStatus;
                              }
                           }

                           // Mounted devices report last contact for every RF packet, trackers for
                           // every packet except Beacon ones; both use the time the datagram was
                           // received and its Rssi field.
                           if (mountedDevice != null)
                           {
                              ReportLastContact.Add(new LastReport
                              {
                                 LastContactUdp = udpResult.ReceivedUtc,
                                 DeviceId = mountedDevice.UnityDeviceId,
                                 SignalStrength = climaxPacket.Rssi,
                                 Firmware = climaxPacket.Firmware
                              }, result => { DeviceReportHandler.Poke(); });
                           }

                           if (tracker != null && climaxPacket.RfDeviceAction != DeviceAction.Beacon)
                           {
                              ReportLastContact.Add(new LastReport
                              {
                                 LastContactUdp = udpResult.ReceivedUtc,
                                 DeviceId = tracker.UnityDeviceId,
                                 SignalStrength = climaxPacket.Rssi,
                                 Firmware = climaxPacket.Firmware
                              }, result => { DeviceReportHandler.Poke(); });
                           }

                           // RF ids matching neither list are only logged; Panel packets and
                           // packets without a decoded action are left out of that log.
                           if (mountedDevice == null && tracker == null)
                           {
                              if (climaxPacket.RfDeviceAction != null &&
                                  climaxPacket.RfDeviceType != DeviceType.Panel)
                              {
                                 var isImportant = ButtonPresses.Contains(climaxPacket.RfDeviceAction.Value);

                                 Logging.Log.Invoke(
                                    $"{climaxPacket.RfDeviceAction} from unknown device '{climaxPacket.RfDeviceId}'. Climax device type: {climaxPacket.RfDeviceType}, Status: {climaxPacket.RfDeviceStatus}, Rssi: {climaxPacket.Rssi}",
                                    isImportant ? IpsLogLevel.warning : IpsLogLevel.debug);
                              }
                           }

                           var deviceIp = udpResult.RemoteEndPoint.Address.ToString();

                           // For Panel packets the MAC that ClimaxDeviceAdmin holds for the
                           // sender's IP is compared with the packet's MAC, both colon-free and
                           // upper case; a mismatch starts a background reconfiguration for the
                           // stored MAC, and no stored MAC skips the check.
                           if (climaxPacket.RfDeviceType == DeviceType.Panel)
                           {
                              var macInUnity = ClimaxDeviceAdmin.GetMacByIp(deviceIp);
                              var macInEvent = climaxPacket.Mac.Replace(":", "").ToUpper();

                              if (macInUnity != null && macInUnity != macInEvent)
                              {
                                 //We are in a situation where our database has a mac, not matching the mac of the one reporting on this ip..
                                 //Probably the device was replaced (DHCP Allocated a new ip after factory resetting the device)...
                                 LogWarning.Invoke(
                                    $"Climax device on ip {deviceIp}, reports for mac {macInEvent} not mac from unity {macInUnity}. Reconfiguring device!");
                                 AsyncHelper.RunBackgroundTaskPreserveScope(() =>
                                    ClimaxDeviceAdmin.ReconfigureDevice(macInUnity));
                              }
                           }

                           // Every RF packet that got this far marks UDP contact for the sender's
                           // IP, whichever device it concerns.
                           ClimaxDeviceAdmin.ReportUdpConnectionOk(deviceIp);

                           if (beaconResult != null)
                           {
                              // An antenna state in the packet is logged and sent as information
                              // telemetry with the whole packet each time it appears; there is no
                              // comparison with an earlier state.
                              if (climaxPacket.AntennaState != null)
                              {
                                 Logging.Log.Invoke($"Antenna {climaxPacket.AntennaState} on {beaconResult}");

                                 await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo(
                                    $"AntennaState change")
                                 {
                                    SeverityLevel = TraceSeverityLevel.Information,
                                    TelemetryType = TelemetryType.Trace,
                                    Properties = new Dictionary<string, string>
                                    {
                                       {"Beacon Id", beaconResult.Guid.ToString()},
                                       {"Beacon Serial", beaconResult.Id},
                                       {"AntennaState", climaxPacket.AntennaState.ToString()},
                                       {"Packet", climaxPacket.ToJson()},
                                       {"Address", udpResult.RemoteEndPoint.Address.ToString()},
                                       {"Port", udpResult.RemoteEndPoint.Port.ToString()}
                                    }
                                 });
                              }
                           }
                        }
                     }
                     catch (Exception e)
                     {
                        // Errors from lookups, alarms or writes for one datagram are logged and
                        // sent as telemetry, and the loop continues with the next datagram in the
                        // batch.
                        Logger.Exception(e,
                           $"Error handling climax udp packet from: '{udpResult.RemoteEndPoint.Address}:{udpResult.RemoteEndPoint.Port}'");
                        await Program.TrafficServerClient.WriteTelemetry(new TelemetryInfo($"HandleClimaxUdp")
                        {
                           SeverityLevel = TraceSeverityLevel.Error,
                           Properties = new Dictionary<string, string>
                           {
                              {"Exception", e.ToJson()},
                              {"Packet", climaxPacket.ToJson()},
                              {"Address", udpResult.RemoteEndPoint.Address.ToString()},
                              {"Port", udpResult.RemoteEndPoint.Port.ToString()}
                           },
                           TelemetryType = TelemetryType.Trace
                        });
                     }

                  }
               }
            }
         }
      });

      #endregion


      /// <summary>
      /// Holds each RfDeviceId printed by DebugPacketPrinter; a device's position in the set picks
      /// its console color.
      /// </summary>
      private static HashSet<string> DeviceId = new HashSet<string>();
      /// <summary>
      /// One socket shared by every AckPacket call; it is created unbound, so it sends from a port
      /// the system assigns.
      /// </summary>
      private static readonly UdpClient ackClient = new UdpClient();
   }
}
