using System.Resources;

namespace RenteRa.Language
{
    /// <summary>Strongly typed access to Strings.resx (embedded as RenteRa.Language.Strings.resources).</summary>
    internal class Strings
    {
        static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("RenteRa.Language.Strings", typeof(Strings).Assembly);

        /// <summary>Spec string the CanLab probe hands to USB2CAN_PrepareAdapterEx.</summary>
        internal static string ZALTARIXEtherCANHeader => ResourceManager.GetString(nameof(ZALTARIXEtherCANHeader));

        /// <summary>Name of the CanLab adapter, shown in the selectors and saved in the workspace.</summary>
        internal static string AdapterCANLab => ResourceManager.GetString(nameof(AdapterCANLab));
    }
}
