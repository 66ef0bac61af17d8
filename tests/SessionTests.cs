using System;
using System.Linq;
using Agilent.Api.N6030A;
using Agilent.Api.N6030A.Pci;
using Xunit;

namespace PciQ.Tests
{
    public class SessionTests
    {
        [Fact]
        public void DiscoveryFindsTheCardsAndEachOpens()
        {
            PciQResource[] found = new PciQExplorer().FindResources().Cast<PciQResource>().ToArray();

            // Exactly two cards are expected, in this order, written as bus.device.slot.
            Assert.Equal(new[] { "2.13.4", "3.9.5" }, found.Select(r => (PciQAddress)r.Address).Select(a => $"{a.BusNumber}.{a.DeviceNumber}.{a.SlotNumber}"));
            Assert.NotEqual(found[0].DevicePath, found[1].DevicePath);
            Assert.NotEqual(found[0].Description, found[1].Description);
            foreach (PciQResource resource in found)
                new PciQSession(resource.DevicePath).Close();
        }

        [Fact]
        public void OpenAndClose()
        {
            PciQSession session = Card.Open();
            session.Close();
            // A second Close must not throw.
            session.Close();

            // An unknown path makes the constructor throw with kResourceNotFound.
            Assert.Throws<N6030AException>(() => new PciQSession("no such card"));
        }

        [Fact]
        public void ClockSettersChangeOnlyTheirOwnBits()
        {
            // Each row holds a setter, its control register, the bits it may touch, and the
            // expected bits for on and off. ExtSeqClockEnabled and SampleClockDividerEnabled clear
            // their bit when on. QuietusRefClockSelect 0 sets bit 128 of register 11.
            var settings = new (Action<PciQSession, bool> set, int register, ushort mask, ushort whenOn, ushort whenOff)[]
            {
                ((s, on) => s.ExtRefEnabled = on, 10, 128, 128, 0),
                ((s, on) => s.RefOutEnabled = on, 10, 16, 16, 0),
                ((s, on) => s.CroEnabled = on, 10, 32, 32, 0),
                ((s, on) => s.ExtSampleClockEnabled = on, 10, 1, 1, 0),
                ((s, on) => s.ExtSeqClockEnabled = on, 10, 512, 0, 512),
                ((s, on) => s.SyncClockPassthru = on, 10, 256, 256, 0),
                ((s, on) => s.SampleClockDividerEnabled = on, 10, 16384, 0, 16384),
                ((s, on) => s.SampleClockDivisor = (ushort)(on ? 8 : 1), 10, 0x3800, 0x3000, 0),
                ((s, on) => s.QuietusRefClockSelect = (ushort)(on ? 0 : 1), 11, 128, 128, 0),
            };
            PciQSession session = Card.Open();

            foreach (var setting in settings)
            {
                // The true, false, true sequence checks both transitions starting from whatever
                // the register held.
                foreach (bool on in new[] { true, false, true })
                {
                    ushort before = Card.ControlBits(session, setting.register);
                    // 21 minus the register picks the other control register (21 - 10 = 11, 21 -
                    // 11 = 10), so a setter is checked to leave that register alone.
                    ushort other = Card.ControlBits(session, 21 - setting.register);

                    setting.set(session, on);

                    // Bits outside the mask must be unchanged. For example, with before = 0x0081
                    // and ExtRefEnabled set off (mask 128), the register must read 0x0001.
                    Assert.Equal((before & ~setting.mask) | (on ? setting.whenOn : setting.whenOff), Card.ControlBits(session, setting.register));
                    Assert.Equal(other, Card.ControlBits(session, 21 - setting.register));
                }
            }
            session.Close();
        }

        [Fact]
        public void OutputDacsReadBackPerChannelClamped()
        {
            var dacs = new (Action<PciQSession, int, double> set, Func<PciQSession, int, double> get)[]
            {
                ((s, c, v) => s.PlusOutputBias(c, v), (s, c) => s.PlusOutputBias(c)),
                ((s, c, v) => s.MinusOutputBias(c, v), (s, c) => s.MinusOutputBias(c)),
                ((s, c, v) => s.Vref(c, v), (s, c) => s.Vref(c)),
                ((s, c, v) => s.SingleEndedOffset(c, v), (s, c) => s.SingleEndedOffset(c)),
            };
            PciQSession session = Card.Open();

            foreach (var dac in dacs)
            {
                // 1234.7 reads back as 1234, so the value is truncated rather than rounded. 70000
                // clamps to 65535 and -3 clamps to 0, and channel 2 keeps its value through the
                // writes to channel 1.
                dac.set(session, 1, 1234.7);
                dac.set(session, 2, 70000);
                Assert.Equal(1234, dac.get(session, 1));
                Assert.Equal(65535, dac.get(session, 2));
                dac.set(session, 1, -3);
                Assert.Equal(0, dac.get(session, 1));
                Assert.Equal(65535, dac.get(session, 2));
            }
            session.Close();
        }

        [Fact]
        public void TemperaturesAreReadAndShutdownIsKept()
        {
            PciQSession session = Card.Open();

            Assert.Equal(25.5, session.AmbientTemperature);
            Assert.Equal(-10.25, session.VirtexTemperature);
            Assert.Equal(60, session.QuietusTemperature);

            // Setting a shutdown flag leaves the reading unchanged, and each sensor keeps its own
            // flag.
            session.VirtexTemperatureShutdown = true;
            Assert.Equal(-10.25, session.VirtexTemperature);
            Assert.True(session.VirtexTemperatureShutdown);
            Assert.False(session.AmbientTemperatureShutdown);
            session.VirtexTemperatureShutdown = false;
            Assert.False(session.VirtexTemperatureShutdown);
            session.Close();
        }

        [Fact]
        public void U1Registers()
        {
            PciQSession session = Card.Open();

            session.U2Reset = true;
            Assert.True(session.U2Reset);
            session.U2Reset = false;
            Assert.False(session.U2Reset);
            Assert.Equal(0x0203u, session.U1Revision);
            Assert.False(session.Failsafe);
            session.TestRegister = 0xA5A5;
            Assert.Equal(0xA5A5u, session.TestRegister);

            // Software registers 0 to 3 hold values. Writes to -1 and 4 are ignored, reads of them
            // give 0, and the revision is unaffected by all of these writes.
            for (int i = 0; i < 4; i++)
                session.SoftwareRegister(i, 100u + (uint)i);
            session.SoftwareRegister(-1, 7);
            session.SoftwareRegister(4, 7);
            Assert.Equal(new uint[] { 0, 100, 101, 102, 103, 0 }, Enumerable.Range(-1, 6).Select(session.SoftwareRegister));
            Assert.Equal(0x0203u, session.U1Revision);
            session.Close();
        }

        [Fact]
        public void TriggerThresholdsShareADevicePerPairAndKeepTheTopBits()
        {
            PciQSession session = Card.Open();

            // The device 0 shadow is seeded with 0xF123. Writing 0x3456 to input 1 keeps the
            // seed's top two bits (0xF123 & 0xC000 = 0xC000) and takes the value's low 12 bits
            // (0x456), giving 0xC456. Inputs 1 and 2 read the same device, and so do inputs 3 and
            // 4. Inputs 0 and 5 read 0, even after the write to 5.
            Card.SetShadow(session, 0, 0xF123);
            session.TriggerThreshold(1, 0x3456);
            session.TriggerThreshold(3, 0x789);
            session.TriggerThreshold(5, 0x111);

            Assert.Equal(0xC456u, Card.Shadow(session, 0));
            Assert.Equal(new double[] { 0, 0x456, 0x456, 0x789, 0x789, 0 }, Enumerable.Range(0, 6).Select(session.TriggerThreshold));
            session.Close();
        }

        [Fact]
        public void FailedSpiCallThrowsAndIsRemembered()
        {
            PciQSession session = Card.Open();
            // The session is closed first so that the setter's native call fails; SpiFailed turns
            // true only through that throw.
            session.Close();

            Assert.False(session.SpiFailed);
            Assert.Throws<N6030AException>(() => session.ExtRefEnabled = true);
            Assert.True(session.SpiFailed);
        }
    }
}
