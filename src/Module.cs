internal class Module
{
    /// <summary>
    /// DllImport with PreserveSig binds straight to a native entry point, so the int result comes
    /// back raw and is never turned into an exception. SuppressUnmanagedCodeSecurity skips the
    /// per-call permission stack walk, so callers must check permissions themselves.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe int Discover(uint* count, Agilent.Api.N6030A.Pci.WdmInterOp._QDeviceInfo** list);

    /// <summary>
    /// Pass exactly the count and list that Discover returned. Freeing a list twice or with a
    /// different count hands the native side a size that does not match its own allocation.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe void FreeDeviceList(int count, Agilent.Api.N6030A.Pci.WdmInterOp._QDeviceInfo** list);

    /// <summary>
    /// handle is a native session handle from OpenSessionExStr. The uint result is a native status
    /// code, and value receives the register's value only when the call writes it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint ReadU1Register(
        void* handle,
        int   timeoutMilliseconds,
        ushort register,
        uint* value);

    /// <summary>
    /// Same handle and status rules as ReadU1Register; value is passed by value rather than through
    /// a pointer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint WriteU1Register(
        void* handle,
        int   timeoutMilliseconds,
        ushort register,
        uint    value);

    /// <summary>
    /// The value in data is sent, and whatever comes back is written through reply, so reply must
    /// point to writable memory for the whole call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe uint SpiTransaction(
        void* handle,
        ushort address,
        uint   data,
        uint* reply);

    /// <summary>
    /// This is the device-addressed form of SpiTransaction: device selects the target, data is sent
    /// and reply receives the reply.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint SpiDeviceTransaction(
        void* handle,
        int   device,
        ushort address,
        uint   data,
        uint* reply);

    /// <summary>
    /// Control bits go in bits as a 16-bit value; nothing is read back beyond the status code.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint SpiControlBits(
        void* handle,
        int   register,
        ushort mask,
        ushort bits);

    /// <summary>
    /// value receives the value the native side holds for the device. Per its name, this is a
    /// stored value rather than a fresh bus transfer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint SpiReadShadowDevice(
        void* handle,
        int   device,
        ushort address,
        uint* value);

    /// <summary>
    /// devicePath is a native 8-bit string, so a managed string must be converted and kept pinned
    /// or allocated until the call returns. The returned handle is what all register, SPI and flash
    /// calls take as handle.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe void* OpenSessionExStr(sbyte* devicePath);

    /// <summary>
    /// Each handle from OpenSessionExStr must be closed exactly once. Using a handle after this
    /// call passes stale native state.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe void CloseSession(void* handle);

    /// <summary>
    /// data points to length bytes, which must stay fixed in memory until the call returns.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint ConfigureU2(
        void*   handle,
        byte* data,
        uint  length);

    /// <summary>
    /// The buffer at bytes must hold at least the number of bytes requested, or the native side
    /// writes past it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint ReadFlash(
        void*  handle,
        uint   flashOffset,
        void* bytes,
        uint   offset,
        uint   count);

    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint WdmReadU2Register(
        void*   handle,
        ushort address,
        uint* value);

    /// <summary>
    /// buffer and count describe one buffer, which must stay pinned for the whole synchronous
    /// transfer.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint WdmSynchronousU2Transfer(
        void*  handle,
        int    direction,
        void* buffer,
        uint   count);

    /// <summary>
    /// This starts an overlapped wait and fills eventHandle and overlapped. Both must be handed
    /// unchanged to EndWaitForU2Interrupt, and any memory they refer to must not move in between.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint BeginWaitForU2Interrupt(
        void*     handle,
        void** eventHandle,
        _OVERLAPPED** overlapped);

    /// <summary>
    /// This completes the wait begun by BeginWaitForU2Interrupt using the same eventHandle and
    /// overlapped; timeoutMilliseconds limits how long it waits.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint EndWaitForU2Interrupt(
        void*    handle,
        void** eventHandle,
        _OVERLAPPED** overlapped,
        uint     timeoutMilliseconds);

    /// <summary>
    /// data points to count bytes to program at offset flashOffset.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint WriteFlash(
        void*   handle,
        uint    flashOffset,
        byte* data,
        uint    count);

    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    [System.Runtime.InteropServices.DllImport("PciQNative")]
    public static extern unsafe uint WdmWriteU2Register(
        void*     handle,
        ushort address,
        uint     value);

    /// <summary>
    /// These entry points back native C++ exception handling across the managed boundary and are
    /// not meant to be called directly.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int __CxxQueryExceptionSize();

    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int __CxxRegisterExceptionObject(
        void* p0,
        void* p1);

    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe void __CxxUnregisterExceptionObject(
        void* p0,
        int   p1);

    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int __CxxDetectRethrow(void* p0);

    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int __CxxExceptionFilter(
        void* p0,
        void*  p1,
        int    p2,
        void*  p3);

    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe void _CxxThrowException(
        void*           p0,
        _s__ThrowInfo* p1);

    /// <summary>
    /// The result is returned raw as an int, like the other entry points.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(
                                                System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurityAttribute]
    public static extern unsafe int NativeHelper(
        void* p0,
        uint  p1,
        void* p2);

    /// <summary>
    /// Only the first 4 bytes are cleared; any bytes past them are left as they are. The same
    /// pointer is returned so the call can be used inline.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.QPxiConfiguration* InitPxiConfiguration(
        Q.QPxiConfiguration* target)
    {
        *(int*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 4 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.QAdcControl* InitAdcControl(
        Q.QAdcControl* target)
    {
        *(int*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 4 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.QPowerControl* InitPowerControl(
        Q.QPowerControl* target)
    {
        *(int*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 4 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.QU2Reset* InitU2Reset(
        Q.QU2Reset* target)
    {
        *(int*)target = 0;
        return target;
    }

    /// <summary>
    /// Only the first 2 bytes are cleared, so this type is treated as a 16-bit bit field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.Q_SPI_THRESHOLD_DAC_BITS* InitThresholdDacBits(
        Q.Q_SPI_THRESHOLD_DAC_BITS* target)
    {
        *(short*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 2 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.Q_SPI_ADC_BITS* InitAdcBits(
        Q.Q_SPI_ADC_BITS* target)
    {
        *(short*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 2 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.Q_SPI_TEMPERATURE_BITS* InitTemperatureBits(
        Q.Q_SPI_TEMPERATURE_BITS* target)
    {
        *(short*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 2 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.Q_SPI_RELAY_BITS* InitRelayBits(
        Q.Q_SPI_RELAY_BITS* target)
    {
        *(short*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 2 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.Q_PILOT_SPI_RELAY_BITS* InitPilotRelayBits(
        Q.Q_PILOT_SPI_RELAY_BITS* target)
    {
        *(short*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 2 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.Q_SPI_CLOCK_BITS* InitClockBits(
        Q.Q_SPI_CLOCK_BITS* target)
    {
        *(short*)target = 0;
        return target;
    }

    /// <summary>
    /// This clears only the first 2 bytes and returns target unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static unsafe Q.Q_SPI_MISC_BITS* InitMiscBits(
        Q.Q_SPI_MISC_BITS* target)
    {
        *(short*)target = 0;
        return target;
    }
}
