/*
 * Opens a native session on one card by its device path and wraps the native U1 register and SPI
 * calls that the session's properties use. Each wrapper passes the stored native handle to a
 * Module call and hands the returned status to CheckSpiStatus. On any nonzero status,
 * CheckSpiStatus sets SpiFailed before it throws. SpiDeviceTransaction takes the hardware mutex
 * itself and waits on it up to the SPI timeout. GetMutex waits on it up to _MutexTimeout and
 * leaves releasing to its caller. The mutex is unnamed and is created per session, so two sessions
 * on one card do not share it.
 */
using System;
using System.Runtime.InteropServices;


namespace Agilent.Api.N6030A.Pci
{
	/// <summary>
	/// Opening the card, and the U1 register and SPI calls that the session's properties rest on.
	/// </summary>
	public partial class PciQSession
	{
		#region Construction

		public unsafe PciQSession(string devicePath)
		{
			// The ANSI copy of the path is freed in the finally block, whether or not the native
			// open throws.
			IntPtr path = Marshal.StringToHGlobalAnsi(devicePath);

			try
			{
				_NativeHandle = (IntPtr)Module.OpenSessionExStr((sbyte*)path);
			}
			finally
			{
				Marshal.FreeHGlobal(path);
			}

			// A zero handle means the open failed; the throw happens before any other field is
			// set.
			if (_NativeHandle == IntPtr.Zero)
				throw new N6030AException(N6030AError.kResourceNotFound);

			_DevicePath = devicePath;
			_HardwareMutex = new System.Threading.Mutex();
			// Both timeouts count milliseconds: the SPI value doubles as the mutex wait of
			// SpiDeviceTransaction, and the mutex timeout gives GetMutex 5 seconds.
			_SpiTimeout = 1000;
			_U2Timeout = 1000;
			_MutexTimeout = 5000;
		}

		#endregion

		#region private hardware access

		private void GetMutex()
		{
			if (!_HardwareMutex.WaitOne(_MutexTimeout))
				throw new N6030AException(N6030AError.kTimedOut);
		}

		/// <summary>
		/// A failure status of a U1 or SPI call is remembered in SpiFailed and thrown.
		/// </summary>
		private void CheckSpiStatus(uint status)
		{
			if (status != 0)
			{
				_SpiFailed = true;
				throw new N6030AException(N6030AError.kSpiFailed);
			}
		}

		private unsafe uint ReadU1Register(int register)
		{
			uint value = 0;

			// The unchecked cast keeps only the low 16 bits, so register 65536 addresses register
			// 0.
			CheckSpiStatus(Module.ReadU1Register((void*)_NativeHandle, _SpiTimeout, (System.UInt16)register, &value));
			return value;
		}

		private unsafe void WriteU1Register(int register, uint value)
		{
			CheckSpiStatus(Module.WriteU1Register((void*)_NativeHandle, _SpiTimeout, (System.UInt16)register, value));
		}

		private unsafe uint SpiReadShadow(System.UInt16 device, System.UInt16 address)
		{
			uint value = 0;

			CheckSpiStatus(Module.SpiReadShadowDevice((void*)_NativeHandle, device, address, &value));
			return value;
		}

		private uint SpiDeviceTransaction(System.UInt16 device, System.UInt16 address, uint data)
		{
			return SpiDeviceTransaction(device, address, data, _SpiTimeout);
		}

		private unsafe uint SpiDeviceTransaction(System.UInt16 device, System.UInt16 address, uint data, int timeout)
		{
			uint reply = 0;

			// This waits up to the given timeout, not _MutexTimeout. The release in finally also
			// runs when CheckSpiStatus throws, so a failed transaction does not leave the mutex
			// held.
			if (!_HardwareMutex.WaitOne(timeout))
				throw new N6030AException(N6030AError.kTimedOut);

			try
			{
				CheckSpiStatus(Module.SpiDeviceTransaction((void*)_NativeHandle, device, address, data, &reply));
			}
			finally
			{
				_HardwareMutex.ReleaseMutex();
			}

			return reply;
		}

		private unsafe void SpiControlBits(System.UInt16 register, System.UInt16 mask, System.UInt16 bits)
		{
			CheckSpiStatus(Module.SpiControlBits((void*)_NativeHandle, register, mask, bits));
		}

		#endregion
	}
}
