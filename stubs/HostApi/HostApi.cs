// Stand-in for the host API that loads this transport (Agilent.Api, Agilent.Api.N6030A,
// Agilent.Api.N6030A.Runtime): only the members that the transport calls or overrides.
namespace Agilent.Api
{
    using System;

    [Serializable]
    public class Address
    {
        private object[] _Children;

        protected Address(object[] children)
        {
            _Children = children;
        }
    }
}

namespace Agilent.Api.N6030A
{
    using System;
    using System.Collections;

    public enum N6030AError
    {
        kTimedOut,
        kConfigurationFailed,
        kResourceNotFound,
        kSpiFailed
    }

    public class N6030AException : Exception
    {
        public N6030AException(N6030AError error) : base(error.ToString())
        {
            Error = error;
        }

        public N6030AError Error { get; }
    }

    public interface InternalN6030AResource
    {
        Address Address { get; }
        string Description { get; }
        Hashtable Properties { get; }
    }

    public abstract class InternalN6030AExplorer
    {
        public abstract InternalN6030AResource[] FindResources();
    }

    public abstract class InternalStreamingBuffer
    {
        public abstract byte this[int index] { get; set; }
        public abstract byte[] Bytes { get; }
        public abstract bool IsAllocated { get; }
        public abstract int Offset { get; }
        public abstract int Length { get; }
        public abstract void Free();
    }
}

namespace Agilent.Api.N6030A.Runtime
{
    public class AdcScale
    {
        public int NumberOfBits;
        public bool TwosComplement;
        public double RefVoltage;
        public double RefCode;
        public double[] Gain;
        public double[] Offset;
    }

    public class AdcScalingData
    {
        public AdcScale[] ScalingData;
    }
}
