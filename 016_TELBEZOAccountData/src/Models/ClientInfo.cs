/*
 * Bundles what a client reports about itself: an optional product id, its ProductVersion and
 * optional machine details, set either by a serializer or by the constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TELBEZO.Account.Data.Models
{
    public class ClientInfo
    {
        public int? ProductId { get; set; }
        public ProductVersion ProductVersion { get; set; }
        public MachineInfo MachineInfo { get; set; }

        [Obsolete("This constructor is only for serialization")]
        public ClientInfo()
        {
        }

        public ClientInfo(
            int? productId,
            ProductVersion productVersion,
            MachineInfo machineInfo = null)
        {
            ProductId = productId;
            ProductVersion = productVersion;
            MachineInfo = machineInfo;
        }
    }
}
