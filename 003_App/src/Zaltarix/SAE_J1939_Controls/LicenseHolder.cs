using LogicNP.CryptoLicensing;

namespace Zaltarix.SAE_J1939_Controls
{
    /// <summary>
    /// The licence the components of this library share: one CryptoLicense made and loaded the
    /// way the main form makes its own. The controller and the macro editor copy it in their
    /// static constructors.
    /// </summary>
    internal static class LicenseHolder
    {
        internal static CryptoLicense License;

        static LicenseHolder()
        {
            LicenseHolder.License = new CryptoLicense(LicenseStorageMode.ToRegistry, "<license-validation-key>");
            LicenseHolder.License.Load();
        }
    }
}
