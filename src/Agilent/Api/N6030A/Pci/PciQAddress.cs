/*
 * Holds a card location as bus, device and slot numbers. They are set once in the constructor and
 * only read afterwards, and the same three values also go to the base Address as its children.
 */
namespace Agilent.Api.N6030A.Pci
{
    using Agilent.Api;
    using Agilent.Api.N6030A.Pci.WdmInterOp;
    using System;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;

    [Serializable]
    public class PciQAddress : Address
    {
        private int _BusNumber;
        private int _DeviceNumber;
        private int _SlotNumber;

        public PciQAddress(int busNumber, int deviceNumber, int slotNumber) : base(CreateChildren(busNumber, deviceNumber, slotNumber))
        {
            this._BusNumber = busNumber;
            this._DeviceNumber = deviceNumber;
            this._SlotNumber = slotNumber;
        }

        /// <summary>
        /// This is static because it runs as the base constructor's argument, before the instance
        /// fields are assigned. It boxes the three ints into an array in bus, device, slot order.
        /// </summary>
        private static object[] CreateChildren(int busNumber, int deviceNumber, int slotNumber)
        {
            return new object[] { busNumber, deviceNumber, slotNumber };
        }

        public int BusNumber
        {
            get
            {
                return this._BusNumber;
            }
        }

        public int DeviceNumber
        {
            get
            {
                return this._DeviceNumber;
            }
        }

        public int SlotNumber
        {
            get
            {
                return this._SlotNumber;
            }
        }
    }
}
