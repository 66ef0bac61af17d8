// Stand-in for the host API's session base class: the members that PciQSession overrides.
namespace Agilent.Api.N6030A
{
    using System;

    public abstract class InternalN6030ASession
    {
        public abstract void Close();
        public abstract int SpiTimeout { get; set; }
        public abstract int U2Timeout { get; set; }
        public abstract bool SpiFailed { get; }

        public abstract IAsyncResult BeginReadFlash(uint flashOffsetInBytes, uint numBytesToRead, byte[] bytes, uint offset, object asyncState);
        public abstract void EndReadFlash(IAsyncResult asyncResult);
        public abstract double GetReadFlashProgress(IAsyncResult transaction);
        public abstract IAsyncResult BeginWriteFlash(uint flashOffsetInBytes, uint numBytesToWrite, byte[] bytes, uint offset, object asyncState);
        public abstract void EndWriteFlash(IAsyncResult asyncResult);
        public abstract double GetWriteFlashProgress(IAsyncResult transaction);

        public abstract IAsyncResult BeginWaitForU2Interrupt(object asyncState);
        public abstract void EndWaitForU2Interrupt(IAsyncResult asyncResult);
        public abstract void CancelWaitForU2Interrupt(IAsyncResult asyncResult);

        public abstract bool ExtRefEnabled { set; }
        public abstract bool RefOutEnabled { set; }
        public abstract bool CroEnabled { set; }
        public abstract bool ExtSampleClockEnabled { set; }
        public abstract bool ExtSeqClockEnabled { set; }
        public abstract bool SyncClockPassthru { set; }
        public abstract bool SampleClockDividerEnabled { set; }
        public abstract ushort QuietusRefClockSelect { set; }
        public abstract ushort SampleClockDivisor { set; }

        public abstract double PlusOutputBias(int Channel);
        public abstract void PlusOutputBias(int Channel, double Dac);
        public abstract double MinusOutputBias(int Channel);
        public abstract void MinusOutputBias(int Channel, double Dac);
        public abstract double Vref(int Channel);
        public abstract void Vref(int Channel, double Dac);
        public abstract double SingleEndedOffset(int Channel);
        public abstract void SingleEndedOffset(int Channel, double Dac);

        public abstract double AmbientTemperature { get; }
        public abstract double VirtexTemperature { get; }
        public abstract double QuietusTemperature { get; }
        public abstract bool AmbientTemperatureShutdown { get; set; }
        public abstract bool VirtexTemperatureShutdown { get; set; }
        public abstract bool QuietusTemperatureShutdown { get; set; }

        public abstract bool U2Reset { get; set; }
        public abstract uint U1Revision { get; }
        public abstract double TriggerThreshold(int whichInputs);
        public abstract void TriggerThreshold(int whichInputs, double Dac);
        public abstract bool Failsafe { get; }
        public abstract uint TestRegister { get; set; }
        public abstract uint SoftwareRegister(int WhichOne);
        public abstract void SoftwareRegister(int WhichOne, uint Value);

        public abstract void ConfigureU2(byte[] bytes);
        public abstract IAsyncResult BeginReadU2Register(ushort address, object asyncState);
        public abstract IAsyncResult BeginWriteU2Register(ushort address, uint value, object asyncState);
        public abstract uint EndReadU2Register(IAsyncResult asyncResult);
        public abstract void EndWriteU2Register(IAsyncResult asyncResult);
        public abstract void CancelReadU2Register(IAsyncResult asyncResult);
        public abstract void CancelWriteU2Register(IAsyncResult asyncResult);

        public abstract InternalStreamingBuffer AllocStreamingBuffer(byte[] bytes, int lengthInBytes);
        public abstract InternalStreamingBuffer AllocStreamingBuffer(int lengthInBytes);
        public abstract IAsyncResult BeginStreamFromU2(InternalStreamingBuffer buffer, int offset, int count, object asyncState);
        public abstract void EndStreamFromU2(IAsyncResult asyncResult);
        public abstract void CancelStreamFromU2(IAsyncResult asyncResult);
        public abstract IAsyncResult BeginStreamToU2(InternalStreamingBuffer buffer, int offset, int count, object asyncState);
        public abstract void EndStreamToU2(IAsyncResult asyncResult);
        public abstract void CancelStreamToU2(IAsyncResult asyncResult);
    }
}
