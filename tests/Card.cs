using System;
using System.Runtime.InteropServices;
using Agilent.Api.N6030A.Pci;
using Xunit;

// The card stand-in's state is shared by the whole test run.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PciQ.Tests
{
    /// <summary>
    /// Opens sessions on the first card found, and reaches into the card stand-in where no managed
    /// member shows its state.
    /// </summary>
    internal static class Card
    {
        public static PciQSession Open()
        {
            return new PciQSession(((PciQResource)new PciQExplorer().FindResources()[0]).DevicePath);
        }

        [DllImport("PciQNative")]
        private static extern uint ReadControlBits(IntPtr handle, int register, out ushort bits);

        [DllImport("PciQNative")]
        private static extern uint SpiDeviceTransaction(IntPtr handle, int device, ushort address, uint data, out uint reply);

        [DllImport("PciQNative")]
        private static extern uint SpiReadShadowDevice(IntPtr handle, int device, ushort address, out uint value);

        public static ushort ControlBits(PciQSession session, int register)
        {
            Assert.Equal(0u, ReadControlBits(session.NativeHandle, register, out ushort bits));
            return bits;
        }

        public static uint Shadow(PciQSession session, int device)
        {
            Assert.Equal(0u, SpiReadShadowDevice(session.NativeHandle, device, 0, out uint value));
            return value;
        }

        public static void SetShadow(PciQSession session, int device, uint data)
        {
            Assert.Equal(0u, SpiDeviceTransaction(session.NativeHandle, device, 0, data, out _));
        }
    }
}
