/*
 * Runs a session on the PCI card through one native handle, turning property and method calls into
 * U1 register, U2 register, SPI and flash operations. Most settings either change masked bits of
 * an SPI control word or send a DAC code to an SPI device and sub-address, and they read back
 * through SpiReadShadow. Each Begin method creates one of the result objects defined alongside and
 * runs the native call there. The matching End casts the IAsyncResult back and turns a nonzero
 * status into a timeout exception. The temperature reads hold _HardwareMutex across their
 * multi-step SPI sequence.
 */
using System;
using System.Runtime.InteropServices;
using Agilent.Api.N6030A.Runtime;

using System.Threading;

namespace Agilent.Api.N6030A.Pci
{
	public partial class PciQSession : InternalN6030ASession
	{
		private string _DevicePath;

		/// <summary>
		/// -1 marks a closed session; Close checks it before calling the native close.
		/// </summary>
		private IntPtr _NativeHandle;

		/// <summary>
		/// Serializes the multi-step temperature reads. It is taken through GetMutex and released
		/// on both the normal and the exception path.
		/// </summary>
		private System.Threading.Mutex _HardwareMutex;

		private AdcScalingData _Scale;

		private bool _SpiFailed;

		/// <summary>
		/// Millisecond timeouts. _SpiTimeout is passed to the trigger threshold write, and
		/// _U2Timeout to each U2 End call.
		/// </summary>
		private int _SpiTimeout;
		private int _U2Timeout;
		private int _MutexTimeout;

		#region private conversion methods

		/// <summary>
		/// Keeps the low 12 bits of the count and scales them linearly; for example 0x1800 keeps
		/// 2048, which gives 1.25.
		/// </summary>
		private double SpiAdcVolts(uint Counts)
		{
			return (double)((long)Counts & 4095L) * 0.000610351562f;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool ValidateAdcChannel(System.UInt16 whichAdc, System.UInt16 whichChannel, System.UInt16* device)
		{
			// ADC 0 maps to SPI device 8 and ADC 1 to device 15. Channels must be 8 to 15, and
			// device may be null when only validation is wanted.
			if (whichAdc > 1)
				return false;									// no support

			ushort dev = (whichAdc == 0) ? (ushort)8 : (ushort)15;

			if (whichChannel >= 8 && whichChannel <= 15)
			{
				if (device != null)
					*device = dev;
				return true;
			}

			return false;
		}

		/// <summary>
		/// An invalid adc/channel pair gives 0.0 rather than an exception.
		/// </summary>
		private unsafe double ConvertAdcReading(System.UInt16 adc, System.UInt16 channel, uint reading)
		{
			if (!ValidateAdcChannel(adc, channel, null))
				return 0.0;

			AdcScale scale = _Scale.ScalingData[adc];

			// All-ones mask for the converter width, e.g. 4095 for 12 bits.
			uint bias = ((uint)1 << (int)scale.NumberOfBits) - (uint)1;

			reading = bias & reading;
			// Sign-extends negative two's complement codes to 32 bits. With 12 bits, 4095 becomes
			// 0xFFFFFFFF (-1 as int) and 2048 becomes 0xFFFFF800 (-2048).
			if (scale.TwosComplement && (reading >= (bias + 1) >> 1))
				reading = UInt32.MaxValue - bias + reading;

			// Channels 8 to 15 index the per-channel Gain and Offset arrays at positions 0 to 7.
			ushort index = (ushort)((int)channel - 8);

			// Scaling
			return (scale.Gain[index] * (scale.RefVoltage / scale.RefCode * (scale.TwosComplement ? (double)(int)reading : (double)reading))) + scale.Offset[index];
		}

		/// <summary>
		/// Accepts only channels 1 and 2; any other channel throws an ArgumentException with no
		/// message.
		/// </summary>
		private void ValidateAnalogChannel(int channel)
		{
			const int minChannel = 1, maxChannel = 2;

			if (channel < minChannel || channel > maxChannel)
				throw new ArgumentException();
		}

		private double ConvertTemperatureReading(uint reading)
		{
			// Takes bits 5 to 14 as a ten-bit signed value in quarter degrees. For example, 0x0C80
			// gives 100 and so 25.0, and a raw 1020 becomes -4 and so -1.0.
			int temp = ((int)reading >> 5) & 0x3ff;

			if (temp >= 512)
				temp -= 1024;	// negative number; ten bit to a word
			return (double)temp * 0.25;
		}

		/// <summary>
		/// Returns 10.0 whatever the transaction; both flash progress getters use it.
		/// </summary>
		private double GetFlashProgress()
		{
			return 10.0f;
		}

		#endregion

		#region api implementation

		public IntPtr NativeHandle
		{
			get
			{
				return _NativeHandle;
			}
		}

		public override unsafe void Close()
		{

			// After the native close the handle is set to -1, so a second Close makes no native
			// call.
			if (_NativeHandle != (IntPtr)(-1))
			{
				Module.CloseSession((void*)_NativeHandle);
				_NativeHandle = (IntPtr)(-1);
			}
		}

		public override int SpiTimeout
		{
			set
			{
				_SpiTimeout = value;
			}
			get
			{
				return _SpiTimeout;
			}
		}

		public override int U2Timeout
		{
			set
			{
				_U2Timeout = value;
			}
			get
			{
				return _U2Timeout;
			}
		}

		#region Methods: Read Flash

		/// <summary>
		/// The read completes or throws inside Begin, so the returned result is already complete.
		/// </summary>
		public override IAsyncResult BeginReadFlash(uint flashOffsetInBytes, uint numBytesToRead, byte[] bytes, uint offset, object asyncState)
		{
			ReadFlashAsyncResult result = new ReadFlashAsyncResult();

			result.Begin(_NativeHandle, flashOffsetInBytes, numBytesToRead, bytes, offset, asyncState);

			return result;
		}

		public override void EndReadFlash(IAsyncResult asyncResult)
		{
			// asyncResult must be the object returned by BeginReadFlash; for any other object the
			// as cast yields null.
			ReadFlashAsyncResult result = asyncResult as ReadFlashAsyncResult;

			result.End();
		}

		public override double GetReadFlashProgress(IAsyncResult transaction)
		{
			return GetFlashProgress();
		}
		#endregion

		#region Methods: Write Flash

		public override IAsyncResult BeginWriteFlash(uint flashOffsetInBytes, uint numBytesToWrite, byte[] bytes, uint offset, object asyncState)
		{
			WriteFlashAsyncResult result = new WriteFlashAsyncResult();

			result.Begin(_NativeHandle, flashOffsetInBytes, numBytesToWrite, bytes, offset, asyncState);

			return result;
		}

		/// <summary>
		/// Nothing to finish, because the write completed in BeginWriteFlash.
		/// </summary>
		public override void EndWriteFlash(IAsyncResult asyncResult)
		{

		}

		public override double GetWriteFlashProgress(IAsyncResult transaction)
		{
			return GetFlashProgress();
		}
		#endregion

		#region Methods: U2 Interrupt

		/// <summary>
		/// Starts the native interrupt wait now. The caller finishes it with EndWaitForU2Interrupt
		/// or by waiting on AsyncWaitHandle.
		/// </summary>
		public override IAsyncResult BeginWaitForU2Interrupt(object asyncState)
		{
			U2InterruptAsyncResult result = new U2InterruptAsyncResult(_NativeHandle);

			result.Begin(_NativeHandle, asyncState);

			return result;
		}


		public override void EndWaitForU2Interrupt(IAsyncResult asyncResult)
		{
			U2InterruptAsyncResult result = asyncResult as U2InterruptAsyncResult;

			// A negative _U2Timeout makes End wait 1000000 ms. Any nonzero status leads to Cancel
			// and then the exception.
			if (result.End(_U2Timeout) != 0)
			{
				result.Cancel();
				throw new N6030AException(N6030AError.kTimedOut);
			}
		}

		public override void CancelWaitForU2Interrupt(IAsyncResult asyncResult)
		{
			U2InterruptAsyncResult result = asyncResult as U2InterruptAsyncResult;
			result.Cancel();
		}

		#endregion

		#region Properties: Sirius Settings

		public override bool SpiFailed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _SpiFailed;
			}
		}

		/// <summary>
		/// Each boolean setter here passes SpiControlBits word 10, a one-bit mask, and either 0 or
		/// that same bit; none of them has a getter.
		/// </summary>
		public override bool ExtRefEnabled
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				int bit = (!value) ? 0 : 128;

				SpiControlBits(10, 128, (System.UInt16)bit);
			}
		}


		public override bool RefOutEnabled
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				int bit = (!value) ? 0 : 16;

				SpiControlBits(10, 16, (System.UInt16)bit);
			}
		}

		public override bool CroEnabled
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				int bit = (!value) ? 0 : 32;

				SpiControlBits(10, 32, (System.UInt16)bit);
			}
		}


		public override bool ExtSampleClockEnabled
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				int bit = (!value) ? 0 : 1;

				SpiControlBits(10, 1, (System.UInt16)bit);
			}
		}

		public override bool ExtSeqClockEnabled
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Inverted: true writes 0 and false writes 0x200.
				int bit = (!value) ? 512 : 0;

				SpiControlBits(10, 512, (System.UInt16)bit);
			}
		}

		public override bool SyncClockPassthru
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				int bit = (!value) ? 0 : 256;

				SpiControlBits(10, 256, (System.UInt16)bit);
			}
		}

		public override bool SampleClockDividerEnabled
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Inverted: true writes 0 and false writes 0x4000.
				int bit = (!value) ? 16384 : 0;

				SpiControlBits(10, 16384, (System.UInt16)bit);
			}
		}

		/// <summary>
		/// Uses control word 11: a value of 0 sets bit 0x80, and any other value clears it.
		/// </summary>
		public override System.UInt16 QuietusRefClockSelect
		{ set { SpiControlBits(11, 128, (System.UInt16)(((value == (uint)0) ? 1 : 0) << 7)); } }

		public override System.UInt16 SampleClockDivisor
		{
			set
			{
				System.UInt16 shift = 0;
				uint scratch = (System.UInt32)value;

				// Computes floor(log2(value)) capped at 4, so 0 and 1 give 0, 6 gives 2, and 100
				// gives 4.
				if (scratch > 1)
				{
					do
					{
						scratch = scratch >> 1;
						shift++;
					} while (scratch > 1);

					if (shift > 4)
						shift = 4;
				}

				// Writes the exponent bit-reversed into the 0x3800 field: exponent bit 0 goes to
				// bit 13, bit 1 to bit 12 and bit 2 to bit 11. Divisor 8 gives exponent 3 and the
				// value 0x3000, and divisor 16 gives 0x800.
				SpiControlBits(10, 0x3800, (System.UInt16)(((((int)(shift & 1)) << 2 | (int)(shift & 2)) << 2 | (int)(shift & 4)) << 9));
			}
		}

		#endregion

		#region DAC settings

		/// <summary>
		/// Channel 1 uses SPI device 12 and any other channel uses device 13. Sub-address 8 is the
		/// plus bias, 9 the minus bias, 10 the single-ended offset and 11 Vref. The shadow value is
		/// truncated to 16 bits.
		/// </summary>
		public override double PlusOutputBias(int Channel)
		{
			return (ushort)SpiReadShadow(Channel == 1 ? (ushort)12 : (ushort)13, 8);
		}

		public override void PlusOutputBias(int Channel, double Dac)
		{
			double dac;

			// Clamps to 0..65535 and then truncates: -3 sends 0, 70000 sends 65535 and 1234.9
			// sends 1234. The same clamp is repeated in each DAC setter.
			if (Dac < 0.0)
				dac = 0.0;
			else if (Dac > 65535.0)
				dac = 65535.0;
			else
				dac = Dac;


			SpiDeviceTransaction(Channel == 1 ? (ushort)12 : (ushort)13, 8, (uint)dac);
		}


		public override double MinusOutputBias(int Channel)
		{
			return (ushort)SpiReadShadow(Channel == 1 ? (ushort)12 : (ushort)13, 9);
		}

		public override void MinusOutputBias(int Channel, double Dac)
		{
			double dac;

			if (Dac < 0.0)
				dac = 0.0;
			else if (Dac > 65535.0)
				dac = 65535.0;
			else
				dac = Dac;


			SpiDeviceTransaction(Channel == 1 ? (ushort)12 : (ushort)13, 9, (uint)dac);
		}


		public override double Vref(int Channel)
		{
			return (ushort)SpiReadShadow(Channel == 1 ? (ushort)12 : (ushort)13, 11);
		}

		public override void Vref(int Channel, double Dac)
		{
			double dac;

			if (Dac < 0.0)
				dac = 0.0;
			else if (Dac > 65535.0)
				dac = 65535.0;
			else
				dac = Dac;


			SpiDeviceTransaction(Channel == 1 ? (ushort)12 : (ushort)13, 11, (uint)dac);
		}


		public override double SingleEndedOffset(int Channel)
		{
			return (ushort)SpiReadShadow(Channel == 1 ? (ushort)12 : (ushort)13, 10);
		}

		public override void SingleEndedOffset(int Channel, double Dac)
		{
			double dac;

			if (Dac < 0.0)
				dac = 0.0;
			else if (Dac > 65535.0)
				dac = 65535.0;
			else
				dac = Dac;


			SpiDeviceTransaction(Channel == 1 ? (ushort)12 : (ushort)13, 10, (uint)dac);
		}

		#endregion

		#region Temperature Sensors

		public override double AmbientTemperature
		{
			get
			{
				bool shutdown = false;
				uint data = 0;

				// Held so that the shutdown toggle, the read and the restore run as one sequence.
				GetMutex();

				try
				{
					// A sensor in shutdown is woken for the read and put back into shutdown
					// afterwards.
					shutdown = AmbientTemperatureShutdown;
					if (shutdown)
						AmbientTemperatureShutdown = false;

					// The current shadow word is sent back unchanged, and the value
					// SpiDeviceTransaction returns is the raw reading converted below.
					uint packet = SpiReadShadow(9, 0);
					data = SpiDeviceTransaction(9, 0, packet);

					if (shutdown)
						AmbientTemperatureShutdown = true;

					_HardwareMutex.ReleaseMutex();
				}
				catch (Exception exc)
				{
					// Released here too, so that a failing SPI call does not leave the mutex held.
					_HardwareMutex.ReleaseMutex();
					throw exc;
				}

				return ConvertTemperatureReading(data);
			}
		}

		public override double VirtexTemperature
		{
			get
			{
				bool shutdown = false;
				uint data = 0;

				// Same sequence as AmbientTemperature, but on device 10.
				GetMutex();

				try
				{
					shutdown = VirtexTemperatureShutdown;
					if (shutdown)
						VirtexTemperatureShutdown = false;

					uint packet = SpiReadShadow(10, 0);
					data = SpiDeviceTransaction(10, 0, packet);

					if (shutdown)
						VirtexTemperatureShutdown = true;

					_HardwareMutex.ReleaseMutex();
				}
				catch (Exception exc)
				{
					_HardwareMutex.ReleaseMutex();
					throw exc;
				}

				return ConvertTemperatureReading(data);
			}
		}

		public override double QuietusTemperature
		{
			get
			{
				bool shutdown = false;
				uint data = 0;

				// Same sequence as AmbientTemperature, but on device 11.
				GetMutex();

				try
				{
					shutdown = QuietusTemperatureShutdown;
					if (shutdown)
						QuietusTemperatureShutdown = false;

					uint packet = SpiReadShadow(11, 0);
					data = SpiDeviceTransaction(11, 0, packet);

					if (shutdown)
						QuietusTemperatureShutdown = true;

					_HardwareMutex.ReleaseMutex();
				}
				catch (Exception exc)
				{
					_HardwareMutex.ReleaseMutex();
					throw exc;
				}

				return ConvertTemperatureReading(data);
			}
		}

		public override bool AmbientTemperatureShutdown
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Bit 0 of shadow word 0 of device 9 is the shutdown flag.
				return (SpiReadShadow(9, 0) & 0x1) != 0;
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				const bool doValueLow = true;
				// doValueLow is constant true, so this writes the whole word as 1 or 0 rather than
				// changing only bit 0.
				SpiDeviceTransaction(9, 0, (uint)((value && doValueLow != false) ? 1 : 0));
			}
		}

		public override bool VirtexTemperatureShutdown
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (SpiReadShadow(10, 0) & 0x1) != 0;
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				const bool doValueLow = true;
				SpiDeviceTransaction(10, 0, (uint)((value && doValueLow != false) ? 1 : 0));
			}
		}

		public override bool QuietusTemperatureShutdown
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (SpiReadShadow(11, 0) & 0x1) != 0;
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				const bool doValueLow = true;
				SpiDeviceTransaction(11, 0, (uint)((value && doValueLow != false) ? 1 : 0));
			}
		}

		#endregion

		#region Property: U2 Reset

		public override bool U2Reset
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Read from bit 0 of U1 register 4, while the setter writes register 5.
				return ((ReadU1Register(4) & 0x1) != 0);
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ReadU1Register(5);						// prime returned data

				WriteU1Register(5, (((uint)((value == true) ? 1 : 0) & 0x01)));		// write data
			}
		}
		#endregion

		#region Property: U1 Revision

		public override uint U1Revision
		{
			get
			{
				return ReadU1Register(6);
			}
		}
		#endregion

		#region Trigger Threshold

		public override double TriggerThreshold(int whichInputs)
		{
			System.UInt16 device;
			// Inputs 1 and 2 share SPI device 0, and inputs 3 and 4 share device 1; any other
			// input reads as 0.0.
			switch (whichInputs)
			{
				case 1:
				case 2:
					device = 0;
					break;
				case 3:
				case 4:
					device = 1;
					break;
				default:
					return 0.0;
			}

			// The low 12 bits of the shadow word are the threshold code.
			return (ushort)(SpiReadShadow(device, 0) & 0xFFF);
		}

		public override void TriggerThreshold(int whichInputs, double Dac)
		{
			System.UInt16 device;

			switch (whichInputs)
			{
				case 1:
				case 2:
					device = 0;

					break;
				case 3:
				case 4:
					device = 1;

					break;
				default:
					return;
			}

			uint current, mask, dac;

			current = (System.UInt16)SpiReadShadow(device, 0);
			// Keeps the two top bits of the current word and clears bits 12 and 13.
			mask = 0xC000;

			// Dac is truncated and wrapped to 12 bits, not clamped: 4101 becomes 5, and with
			// current 0xC123 the word sent is 0xC005.
			dac = ((uint)Dac) & 0xFFFF & 0xFFF;

			uint data = (((mask) & current) | dac);

			// Skips the SPI write when the word would not change.
			if (data != current)
				SpiDeviceTransaction(device, 0, data, _SpiTimeout);
		}

		#endregion

		#region Failsafe

		public override bool Failsafe
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				uint Register = ReadU1Register(0);

				// Any nonzero value in U1 register 0 counts as failsafe.
				return Register != 0 ? true : false;
			}
		}
		#endregion

		#region Software and Test Registers

		public override uint TestRegister
		{
			get
			{
				return ReadU1Register(1);
			}

			set
			{
				WriteU1Register(1, value);
			}
		}

		public override uint SoftwareRegister(int WhichOne)
		{
			// Indexes 0 to 3 map to U1 registers 7 to 10. Out-of-range reads give 0 and
			// out-of-range writes are ignored.
			if (WhichOne < 0 || WhichOne > 3)
				return 0;

			return ReadU1Register(WhichOne + 7);
		}

		public override void SoftwareRegister(int WhichOne, uint Value)
		{
			if (WhichOne < 0 || WhichOne > 3)
				return;

			WriteU1Register(WhichOne + 7, Value);
		}

		#endregion

		public override unsafe void ConfigureU2(byte[] bytes)
		{
			IntPtr pData = IntPtr.Zero;
			// Pinned so that the native call gets a stable address, and freed in finally even when
			// configuration fails.
			GCHandle bytesHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);

			try
			{
				pData = bytesHandle.AddrOfPinnedObject();

				if (Module.ConfigureU2((void*)_NativeHandle, (byte*)pData, (UInt32)bytes.Length) != 0)
					throw new N6030AException(N6030AError.kConfigurationFailed);
			}
			finally
			{
				bytesHandle.Free();
			}
		}

		#region Async Read/Write U2 Register

		public override IAsyncResult BeginReadU2Register(ushort address, object asyncState)
		{
			ReadU2RegisterAsyncResult result = new ReadU2RegisterAsyncResult();
			result.Begin(_NativeHandle, address, asyncState);
			return result;
		}

		public override IAsyncResult BeginWriteU2Register(ushort address, uint value, object asyncState)
		{
			WriteU2RegisterAsyncResult result = new WriteU2RegisterAsyncResult();
			result.Begin(_NativeHandle, address, value, asyncState);
			return result;
		}

		public override uint EndReadU2Register(IAsyncResult asyncResult)
		{
			ReadU2RegisterAsyncResult result = asyncResult as ReadU2RegisterAsyncResult;
			// End always returns 0 for this result, so failures arrive as exceptions from
			// BeginReadU2Register. Value is still set because this type's Cleanup is empty.
			if (result.End(_U2Timeout) != 0)
			{
				result.Cancel();
				throw new N6030AException(N6030AError.kTimedOut);
			}

			return result.Value;
		}

		public override void EndWriteU2Register(IAsyncResult asyncResult)
		{
			WriteU2RegisterAsyncResult result = asyncResult as WriteU2RegisterAsyncResult;
			if (result.End(_U2Timeout) != 0)
				throw new N6030AException(N6030AError.kTimedOut);
		}

		public override void CancelReadU2Register(IAsyncResult asyncResult)
		{
			ReadU2RegisterAsyncResult result = asyncResult as ReadU2RegisterAsyncResult;
			result.Cancel();
		}

		/// <summary>
		/// Nothing to cancel, because the write finished in Begin.
		/// </summary>
		public override void CancelWriteU2Register(IAsyncResult asyncResult)
		{
		}

		#endregion

		#region Streaming

		public override InternalStreamingBuffer AllocStreamingBuffer(byte[] bytes, int lengthInBytes)
		{
			return new PciStreamingBuffer(bytes, lengthInBytes);
		}

		public override InternalStreamingBuffer AllocStreamingBuffer(int lengthInBytes)
		{
			// The buffer's aligned start may sit up to 3 bytes into the array, so Offset plus the
			// transfer range must stay within lengthInBytes.
			return new PciStreamingBuffer(new byte[lengthInBytes], lengthInBytes);
		}

		#region Methods: Stream From U2

		public override IAsyncResult BeginStreamFromU2(InternalStreamingBuffer buffer, int offset, int count, object asyncState)
		{
			StreamFromU2AsyncResult result = new StreamFromU2AsyncResult();
			// buffer must be a PciStreamingBuffer, because the as cast yields null otherwise. The
			// transfer runs to completion before Begin returns.
			result.Begin(_NativeHandle, buffer as PciStreamingBuffer, offset, count, asyncState);
			return result;
		}

		public override void EndStreamFromU2(IAsyncResult asyncResult)
		{
			StreamFromU2AsyncResult result = asyncResult as StreamFromU2AsyncResult;

			// End returns 0 here, so transfer errors arrive from BeginStreamFromU2 instead.
			if (result.End(_U2Timeout) != 0)
				throw new N6030AException(N6030AError.kTimedOut);
		}

		public override void CancelStreamFromU2(IAsyncResult asyncResult)
		{
		}
		#endregion

		#region Methods: Stream To U2

		public override IAsyncResult BeginStreamToU2(InternalStreamingBuffer buffer, int offset, int count, object asyncState)
		{
			StreamToU2AsyncResult result = new StreamToU2AsyncResult();
			// Same as BeginStreamFromU2, but with transfer direction 1.
			result.Begin(_NativeHandle, buffer as PciStreamingBuffer, offset, count, asyncState);
			return result;
		}


		public override void EndStreamToU2(IAsyncResult asyncResult)
		{
			StreamToU2AsyncResult result = asyncResult as StreamToU2AsyncResult;

			if (result.End(_U2Timeout) != 0)
				throw new N6030AException(N6030AError.kTimedOut);
		}

		public override void CancelStreamToU2(IAsyncResult asyncResult)
		{
		}

		#endregion

		#endregion

		#endregion
	}
}
