/*
 * Wraps the card's native calls in IAsyncResult objects so the session can offer Begin/End pairs.
 * The flash, register and streaming results derive from FakeAsyncResult. Their Begin runs the
 * whole native call at once and throws N6030AException on a failing status, so the result already
 * counts as completed and End has nothing left to wait for. The U2 interrupt result is split
 * instead: Begin starts a native wait, and the derived End or the U2IntSync wait handle finishes
 * it on the same card handle.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Agilent.Api.N6030A.Pci
{
	#region WaitHandles
	
	/// <summary>
	/// Serves as the AsyncWaitHandle of U2FakeAsyncResult, so calling WaitOne(int) on that handle
	/// performs the native end-wait for a pending U2 interrupt.
	/// </summary>
	public class U2IntSync : WaitHandle
	{
		private IntPtr m_handle;

		public U2IntSync(IntPtr handle)
		{
			m_handle = handle;
		}

		// The handle is the card's, not a system wait handle: the wait is the card's U2 interrupt wait.
		[return: MarshalAs(UnmanagedType.U1)]
		public override unsafe bool WaitOne(int millisecondsTimeout)
		{
			// Returns true only when the native end-wait returns status 0. The int timeout is cast
			// to UInt32, so -1 becomes 0xFFFFFFFF.
			return Module.EndWaitForU2Interrupt((void*)m_handle, null, null, (UInt32)millisecondsTimeout) == 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool WaitOne(TimeSpan timeout, [MarshalAs(UnmanagedType.U1)] bool exitContext)
		{
			// Truncates the TimeSpan to whole milliseconds (1.9 ms becomes 1) and forwards it with
			// exitContext unchanged.
			return WaitOne((int)timeout.TotalMilliseconds, exitContext);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool WaitOne(TimeSpan timeout)
		{
			return WaitOne(timeout, false);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool WaitOne()
		{
			// Uses a fixed limit of 100000 ms rather than waiting without a limit.
			return WaitOne(100000, false);
		}
	}
	#endregion

	#region Emulated Async Results

	/// <summary>
	/// Base for results whose work is already done when Begin returns. The event starts signaled
	/// and both completion flags are constant true, so callers that poll or wait get an answer at
	/// once.
	/// </summary>
	internal class FakeAsyncResult : IAsyncResult
	{
		private ManualResetEvent _Event;
		protected object _AsyncState;

		/// <summary>
		/// Drops the caller's state object. Derived End and Cancel methods call this, and
		/// ReadU2RegisterAsyncResult overrides it so that its state is kept.
		/// </summary>
		protected virtual void Cleanup()
		{
			_AsyncState = null;
		}

		public FakeAsyncResult()
		{
			// this actually should just be "true" to reflect the completion
			// semantics of the emulated method.
			_Event = new ManualResetEvent(true);
			_AsyncState = null;
		}

		#region IAsyncResult

		public virtual Object AsyncState
		{
			get
			{
				return _AsyncState;
			}
		}

		public virtual System.Threading.WaitHandle AsyncWaitHandle
		{
			get
			{
				return _Event;
			}
		}

		public virtual bool CompletedSynchronously
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public virtual bool IsCompleted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}
		#endregion
	}

	/// <summary>
	/// The completion flags are constant true even while the interrupt may still be pending; the
	/// real wait happens through AsyncWaitHandle or the derived End. AsyncState is always null.
	/// </summary>
	internal class U2FakeAsyncResult : IAsyncResult
	{
		private U2IntSync _Event;

		/// <summary>
		/// Public so that the derived End can pass the same card handle to the native end-wait.
		/// </summary>
		public IntPtr m_handle;

		public U2FakeAsyncResult(IntPtr handle)
		{
			_Event = new U2IntSync(handle);
			m_handle = handle;
		}

		#region IAsyncResult

		public virtual Object AsyncState
		{
			get
			{
				return null;
			}
		}

		public virtual System.Threading.WaitHandle AsyncWaitHandle
		{
			get
			{
				return _Event;
			}
		}

		public virtual bool CompletedSynchronously
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		public virtual bool IsCompleted
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return true;
			}
		}

		#endregion
	}
	#endregion

	#region Async Results quasi-specialized by type...

	#region Read Flash Async Result

	internal class ReadFlashAsyncResult : FakeAsyncResult
	{
		private UInt32 _NumBytesToRead;

		protected override void Cleanup()
		{
			base.Cleanup();

			_NumBytesToRead = 0;
		}

		protected void CheckResult(UInt32 result)
		{
			// Runs only in debug builds. Begin has already compared the count and thrown on a
			// mismatch before reaching this.
			Debug.Assert(result == _NumBytesToRead);
		}

		#region Methods

		public unsafe void Begin(IntPtr handle, UInt32 flashOffsetInBytes, UInt32 numBytesToRead, byte[] bytes, UInt32 offset, object asyncState)
		{
			UInt32 result;

			_AsyncState = asyncState;
			_NumBytesToRead = numBytesToRead;

			// fixed pins the array only for the duration of the native call, and a null array
			// gives a null pointer. Unlike the write path, the offset is passed separately instead
			// of being added to the pointer.
			fixed (byte* pBytes = bytes)
				result = Module.ReadFlash((void*)handle, flashOffsetInBytes, pBytes, offset, numBytesToRead);

			// Any count other than the requested one, e.g. 100 of 256 bytes, is reported as a
			// timeout.
			if (result != _NumBytesToRead)
				throw new N6030AException(N6030AError.kTimedOut);

			CheckResult(result);
		}

		/// <summary>
		/// The read finished in Begin, so End only clears state and reports 0; the timeout argument
		/// is ignored.
		/// </summary>
		public int End(int timeoutMilliseconds)
		{
			Cleanup();

			return 0;
		}

		public void End()
		{
			Cleanup();
		}

		public void Cancel()
		{
			Cleanup();
		}

		#endregion
	}

	#region Write Flash Async Result

	internal class WriteFlashAsyncResult : FakeAsyncResult
	{

		#region Methods

		/// <summary>
		/// Here the offset is added to the pinned pointer, so bytes[offset] is the first byte
		/// written. Any nonzero native status becomes a timeout exception.
		/// </summary>
		public unsafe void Begin(IntPtr handle, UInt32 flashOffsetInBytes, UInt32 numBytesToWrite, byte[] bytes, UInt32 offset, object asyncState)
		{
			_AsyncState = asyncState;

			fixed (byte* pBytes = bytes)
				if (Module.WriteFlash((void*)handle, flashOffsetInBytes, pBytes + offset, numBytesToWrite) != 0)
					throw new N6030AException(N6030AError.kTimedOut);
		}

		/// <summary>
		/// Nothing to finish, because the write completed in Begin.
		/// </summary>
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
	#endregion

	internal class U2InterruptAsyncResult : U2FakeAsyncResult
	{

		#region Construction

		public U2InterruptAsyncResult(IntPtr handle) : base(handle)
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// asyncState is not stored, so AsyncState stays null. The wait starts on the handle passed
		/// here, while End uses the one given to the constructor, so both must be the same card
		/// handle.
		/// </summary>
		public unsafe void Begin(IntPtr handle, object asyncState)
		{
			if (Module.BeginWaitForU2Interrupt((void*)handle, null, null) != 0)
				throw new N6030AException(N6030AError.kTimedOut);
		}

		public unsafe int End(int timeoutMilliseconds)
		{

			// if a value of -1 is passed, we must substitute in a reasonable timeout.  For this
			// object we assume that we're expecting AN INTERRUPT
			if (timeoutMilliseconds < 0)
				timeoutMilliseconds = 1000000;

			// Returns the raw native status: 0 means the interrupt arrived, and the session turns
			// any other value into a timeout exception.
			return (int)Module.EndWaitForU2Interrupt((void*)m_handle, null, null, (UInt32)(timeoutMilliseconds));
		}

		/// <summary>
		/// Does nothing, although the session still calls it before throwing on a timeout.
		/// </summary>
		public void Cancel()
		{
		}

		#endregion
	}

	#region Read U2 Register Async/Sync Result

	/// <summary>
	/// Begin reads the register straight into _Value, which stays readable through Value after End.
	/// </summary>
	internal class ReadU2RegisterAsyncResult : FakeAsyncResult
	{
		private UInt32 _Value;
		#region protected **OBSOLETE ** methods

		/// <summary>
		/// Empty and skips base.Cleanup, so AsyncState is also kept after End or Cancel.
		/// </summary>
		protected override void Cleanup()
		{
		}

		#endregion

		#region Methods

		public unsafe void Begin(IntPtr handle, System.UInt16 address, object asyncState)
		{
			_AsyncState = asyncState;

			// fixed on the field pins this object so that the native call can write the register
			// value in place.
			fixed (UInt32* pValue = &_Value)
				if (Module.WdmReadU2Register((void*)handle, address, pValue) != 0)
					throw new N6030AException(N6030AError.kTimedOut);
		}

		public int End(int timeoutMilliseconds)
		{
			Cleanup();

			return 0;
		}

		public void End()
		{
			Cleanup();
		}

		public void Cancel()
		{
			Cleanup();
		}

		#endregion

		#region Properties

		public UInt32 Value
		{
			get
			{
				return _Value;
			}
		}

		#endregion
	}
	#endregion

	#region Write U2 Register Async/Sync Result

	/// <summary>
	/// The write happens in Begin. End and Cancel have nothing left to do, and End always returns
	/// 0.
	/// </summary>
	internal class WriteU2RegisterAsyncResult : FakeAsyncResult
	{
		#region Methods

		public unsafe void Begin(IntPtr handle, System.UInt16 address, UInt32 value, object asyncState)
		{
			_AsyncState = asyncState;

			if (Module.WdmWriteU2Register((void*)handle, address, value) != 0)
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
	#endregion
}
