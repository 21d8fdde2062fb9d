namespace RenteRa
{
    /// <summary>
    /// What a driver needs to open one adapter: IntSpec (e.g. the Kvaser channel index), StrSpec
    /// (the adapter's name, which CanLab also opens with) and the bus timing.
    /// </summary>
    public class ZaltarixAdapterSpecification
    {
        public ZaltarixAdapterSpecification(Enum_TypeOfAdapterCAN adapterType, int intSpec, long adapterSN, string adapterName)
        {
            IntSpec = intSpec;
            StrSpec = adapterName;
        }

        public int IntSpec { get; }

        public string StrSpec { get; }

        public ZaltarixBaudRateEnum BaudRate { get; set; }

        public int TimeSegment1 { get; set; }

        public int TimeSegment2 { get; set; }

        public int SJW { get; set; }

        /// <summary>Nothing to set in the base; timing stays 0 until set.</summary>
        public virtual void SetDefaultConfiguration()
        {
        }
    }
}
