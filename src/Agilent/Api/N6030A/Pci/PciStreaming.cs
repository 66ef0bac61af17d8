/*
 * Pins caller byte arrays for direct native transfers to and from U2, and supplies the result
 * objects for those transfers. PciStreamingBuffer keeps the array pinned from construction until
 * Free and exposes a start address rounded up to a 4-byte boundary. The stream results add the
 * caller's offset to that address and run the whole transfer inside Begin.
 */
using System;
using System.Runtime.InteropServices;

namespace Agilent.Api.N6030A.Pci
{
	internal class PciStreamingBuffer : InternalStreamingBuffer
	{
		private byte[] _Bytes;
		private int _Length;
		private int _Offset;

		/// <summary>
		/// Keeps the array at a fixed address for native transfers until Free.
		/// </summary>
		GCHandle _PinnedBytes;

		#region Construction

		public PciStreamingBuffer(byte[] preExistingBuffer, int length)
		{
			_PinnedBytes = new GCHandle();
			
			_Bytes = preExistingBuffer;
			_Length = length;

			UInt32 addr;

			_PinnedBytes = GCHandle.Alloc(preExistingBuffer, GCHandleType.Pinned);

			IntPtr ipointer = _PinnedBytes.AddrOfPinnedObject();
			addr = (UInt32)ipointer.ToInt64();
			// Counts the bytes from the array start to the next 4-byte boundary, 0 to 3; for
			// example, address 0x1006 rounds to 0x1008, giving Offset 2.
			_Offset = ((((int)addr + 0x03) >> 2) << 2) - (int)addr;
		}

		#endregion

		#region Properties

		/// <summary>
		/// NOTE: this index is NOT relative to the offset, but is absolute (offset 0 to ~Length)!
		/// </summary>
		public override byte this[int index]
		{
			// Index 0 is _Bytes[Offset], the aligned start and the same byte that Address points
			// to.
			get
			{
				return _Bytes[_Offset + index];
			}

			set
			{
				_Bytes[_Offset + index] = value;
			}
		}

		public IntPtr Address
		{
			get
			{
				// Recomputed from the pin on each call, so it throws once Free has released the
				// handle.
				IntPtr tpointer = _PinnedBytes.AddrOfPinnedObject();
				return new IntPtr((long)tpointer + _Offset);
			}
		}

		public override byte[] Bytes
		{
			get
			{
				return _Bytes;
			}
		}

		public override bool IsAllocated
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return _PinnedBytes.IsAllocated;
			}
		}

		public override int Offset
		{
			get
			{
				return _Offset;
			}
		}

		public override int Length
		{
			get
			{
				return _Length;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Call it only once, because freeing an already freed GCHandle throws. Afterwards
		/// IsAllocated is false.
		/// </summary>
		public override void Free()
		{
			_Bytes = null;

			_PinnedBytes.Free();

			_Offset = 0;
			_Length = 0;
		}

		#endregion
	}

	#region StreamFromU2

	internal class StreamFromU2AsyncResult : FakeAsyncResult
	{
		#region Methods

		public unsafe void Begin(IntPtr handle, PciStreamingBuffer buffer, int offset, int count, object asyncState)
		{
			_AsyncState = asyncState;

			// Direction 0. The pointer is the aligned Address plus the caller's offset, and count
			// bytes are moved before Begin returns.
			if (Module.WdmSynchronousU2Transfer((void*)handle, 0, (void*)(buffer.Address + offset), (UInt32)count) != 0)
				throw new N6030AException(N6030AError.kTimedOut);
		}

		public int End(int timeoutMilliseconds)
		{
			return 0;
		}

		public void End()
		{
		}

		public void Cancel()
		{
		}

		#endregion
	}
	#endregion

	#region StreamToU2
	internal class StreamToU2AsyncResult : FakeAsyncResult
	{
		#region Methods

		public unsafe void Begin(IntPtr handle, PciStreamingBuffer buffer, int offset, int count, object asyncState)
		{
			_AsyncState = asyncState;

			// Direction 1; otherwise the same as StreamFromU2AsyncResult.
			if (Module.WdmSynchronousU2Transfer((void*)handle, 1, (void*)(buffer.Address + offset), (UInt32)count) != 0)
				throw new N6030AException(N6030AError.kTimedOut);
		}

		public int End(int timeoutMilliseconds)
		{
			return 0;
		}

		public void End()
		{
		}

		public void Cancel()
		{
		}
		#endregion
	}
	#endregion
}
