// The native types that Module names: opaque blocks of the sizes that its Init* methods clear,
// and the device list entry that the driver's Discover writes.
using System.Runtime.InteropServices;

namespace Q
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct QPxiConfiguration { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct QAdcControl { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct QPowerControl { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct QU2Reset { }
    [StructLayout(LayoutKind.Sequential, Size = 2)] internal struct Q_SPI_THRESHOLD_DAC_BITS { }
    [StructLayout(LayoutKind.Sequential, Size = 2)] internal struct Q_SPI_ADC_BITS { }
    [StructLayout(LayoutKind.Sequential, Size = 2)] internal struct Q_SPI_TEMPERATURE_BITS { }
    [StructLayout(LayoutKind.Sequential, Size = 2)] internal struct Q_SPI_RELAY_BITS { }
    [StructLayout(LayoutKind.Sequential, Size = 2)] internal struct Q_PILOT_SPI_RELAY_BITS { }
    [StructLayout(LayoutKind.Sequential, Size = 2)] internal struct Q_SPI_CLOCK_BITS { }
    [StructLayout(LayoutKind.Sequential, Size = 2)] internal struct Q_SPI_MISC_BITS { }
}

[StructLayout(LayoutKind.Sequential)] internal struct _OVERLAPPED { }
[StructLayout(LayoutKind.Sequential)] internal struct _s__ThrowInfo { }

namespace Agilent.Api.N6030A.Pci.WdmInterOp
{
    /// <summary>
    /// One found card, laid out as the driver writes it: two NUL-terminated ANSI texts around the
    /// three PCI numbers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct _QDeviceInfo
    {
        public fixed sbyte DevicePath[128];
        public int BusNumber;
        public int DeviceNumber;
        public int SlotNumber;
        public fixed sbyte LocationDescription[128];
    }
}
