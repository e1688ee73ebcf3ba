/*
 * Holds one device's state: whether it is active, its identity, model, firmware, IP, TCP and UDP
 * connection times, controller role and TCP stream, with Clone producing a new item with the same
 * values.
 */
using System;
using Veltelio.Utils.CommonStd.Classes;

namespace Veltelio.IndoorPositioningSystem.Host.ClimaxServer
{
    public class ClimaxDeviceItem
    {
        public bool Active { get; set; }

        public Guid? Id { get; set; }

        public ClimaxType? ClimaxModel { get; set; }

        public string FirmwareVersion { get; set; }

        public string Ip { get; set; }

        /// <summary>
        /// Stays null until a connection time is assigned; UTC by convention of the name.
        /// </summary>
        public DateTime? TcpConnectedUtc { get; set; }

        public bool IsController { get; set; }

        public DateTime? UdpConnectedUtc { get; set; }

        public BufferedNetworkStream TcpClient { get; set; }

        public enum ClimaxType
        {
            Pwsr,
            PoE,
            NotImportant,
        }


        /// <summary>
        /// Copies every property by plain assignment, so no property value, including TcpClient, is
        /// itself cloned.
        /// </summary>
        public ClimaxDeviceItem Clone()
        {
            return new ClimaxDeviceItem
            {
                Id = Id,
                TcpConnectedUtc = TcpConnectedUtc,
                UdpConnectedUtc = UdpConnectedUtc,
                Ip = Ip,
                Active = Active,
                ClimaxModel = ClimaxModel,
                FirmwareVersion = FirmwareVersion,
                IsController = IsController,
                TcpClient = TcpClient
            };
        }
    }
}
