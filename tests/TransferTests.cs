using System;
using System.Diagnostics;
using Agilent.Api.N6030A;
using Agilent.Api.N6030A.Pci;
using Xunit;

namespace PciQ.Tests
{
    public class TransferTests
    {
        [Fact]
        public void FlashReadsBackWhatWasWritten()
        {
            PciQSession session = Card.Open();
            // With a source offset of 2, only the bytes 1, 2, 3 and 4 go to flash at 0x100.
            byte[] written = { 9, 9, 1, 2, 3, 4 }, read = new byte[6];

            IAsyncResult write = session.BeginWriteFlash(0x100, 4, written, 2, "w");
            Assert.Equal("w", write.AsyncState);
            session.EndWriteFlash(write);
            // Reading six bytes from 0xFF spans one byte on each side of the written range, and
            // those unwritten bytes read as 0xFF.
            IAsyncResult reading = session.BeginReadFlash(0xFF, 6, read, 0, null);
            session.EndReadFlash(reading);

            Assert.Equal(new byte[] { 0xFF, 1, 2, 3, 4, 0xFF }, read);
            // A finished transfer reports a progress of 10.0.
            Assert.Equal(10.0, session.GetReadFlashProgress(reading));
            Assert.Equal(10.0, session.GetWriteFlashProgress(write));
            // A four-byte range starting at 0xFFFE is refused as soon as Begin is called.
            Assert.Throws<N6030AException>(() => session.BeginReadFlash(0xFFFE, 4, read, 0, null));
            Assert.Throws<N6030AException>(() => session.BeginWriteFlash(0xFFFE, 4, written, 0, null));
            session.Close();
        }

        [Fact]
        public void U2ConfigurationAndRegisters()
        {
            PciQSession session = Card.Open();

            // An empty configuration fails with kConfigurationFailed and leaves U2 registers
            // unusable.
            var failed = Assert.Throws<N6030AException>(() => session.ConfigureU2(new byte[0]));
            Assert.Equal(N6030AError.kConfigurationFailed, failed.Error);
            Assert.Throws<N6030AException>(() => session.BeginReadU2Register(1, null));

            session.ConfigureU2(new byte[] { 1, 2, 3 });
            // 0xFFFF, the highest ushort address, is accepted.
            session.EndWriteU2Register(session.BeginWriteU2Register(0xFFFF, 0xBEEF, null));
            session.EndWriteU2Register(session.BeginWriteU2Register(1, 0x1234, null));

            Assert.Equal(0xBEEFu, session.EndReadU2Register(session.BeginReadU2Register(0xFFFF, null)));
            Assert.Equal(0x1234u, session.EndReadU2Register(session.BeginReadU2Register(1, null)));
            session.Close();
        }

        [Fact]
        public void StreamingToU2AndBack()
        {
            PciQSession session = Card.Open();
            session.ConfigureU2(new byte[] { 1 });
            // One buffer is allocated by length, and the other wraps a caller's array.
            InternalStreamingBuffer sent = session.AllocStreamingBuffer(64), received = session.AllocStreamingBuffer(new byte[64], 64);

            for (int i = 0; i < 64; i++)
                sent[i] = (byte)(i * 3);
            session.EndStreamToU2(session.BeginStreamToU2(sent, 0, 64, null));
            // Reading back in pieces of 40 and 24 bytes returns the sent bytes in order. After
            // that, another one-byte read throws because nothing is left.
            session.EndStreamFromU2(session.BeginStreamFromU2(received, 0, 40, null));
            session.EndStreamFromU2(session.BeginStreamFromU2(received, 40, 24, null));

            for (int i = 0; i < 64; i++)
                Assert.Equal(sent[i], received[i]);
            Assert.Throws<N6030AException>(() => session.BeginStreamFromU2(received, 0, 1, null));

            sent.Free();
            received.Free();
            Assert.False(sent.IsAllocated);
            Assert.False(received.IsAllocated);
            session.Close();
        }

        [Fact]
        public void U2InterruptComesWithATransferToU2()
        {
            PciQSession session = Card.Open();
            session.ConfigureU2(new byte[] { 1 });
            InternalStreamingBuffer buffer = session.AllocStreamingBuffer(4);

            // The wait starts before the transfer, and the transfer to U2 completes it.
            IAsyncResult wait = session.BeginWaitForU2Interrupt(null);
            session.EndStreamToU2(session.BeginStreamToU2(buffer, 0, 4, null));
            session.EndWaitForU2Interrupt(wait);

            // With U2Timeout set to 100, End throws after about 100 ms; the upper bound of 5000
            // allows for scheduling delay.
            session.U2Timeout = 100;
            Stopwatch clock = Stopwatch.StartNew();
            wait = session.BeginWaitForU2Interrupt(null);
            Assert.Throws<N6030AException>(() => session.EndWaitForU2Interrupt(wait));
            Assert.InRange(clock.ElapsedMilliseconds, 90, 5000);

            wait = session.BeginWaitForU2Interrupt(null);
            clock.Restart();
            // The wait handle stays unsignaled past U2Timeout, so the timeout is applied only in
            // End. A later transfer still signals the handle.
            Assert.False(wait.AsyncWaitHandle.WaitOne(TimeSpan.FromMilliseconds(1500)));
            Assert.InRange(clock.ElapsedMilliseconds, 1400, 5000);
            session.EndStreamToU2(session.BeginStreamToU2(buffer, 0, 4, null));
            Assert.True(wait.AsyncWaitHandle.WaitOne());

            buffer.Free();
            session.Close();
        }
    }
}
