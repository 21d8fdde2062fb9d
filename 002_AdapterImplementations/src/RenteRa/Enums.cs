namespace RenteRa
{
    /// <summary>Which driver an adapter specification belongs to.</summary>
    public enum Enum_TypeOfAdapterCAN
    {
        Zaltarix_V_1_1,
        AdapterCAN_Kvaser,
        AdapterCAN_CanLab
    }

    public enum ZaltarixBaudRateEnum
    {
        BAUD_250K
    }
}
