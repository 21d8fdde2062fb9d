// Stand-in for LogicNP CryptoLicensing (outside code no registry serves).
// Only the members the tree calls. The licence it models never becomes valid: whatever code,
// key, file or date it is given, Status stays InValid, and nothing here can change that.
using System;
using System.ComponentModel;

namespace LogicNP.CryptoLicensing
{
    [Flags]
    public enum LicenseStatus
    {
        Valid = 0,
        InValid = 1
    }

    public enum LicenseStorageMode
    {
        None = 0,
        ToRegistry = 1,
        ToFile = 2
    }

    public class CryptoLicense
    {
        public CryptoLicense() { }

        public CryptoLicense(LicenseStorageMode storageMode, string validationKey)
        {
        }

        public string LicenseCode { get; set; } = "";

        /// <summary>Never Valid.</summary>
        public LicenseStatus Status => LicenseStatus.InValid;

        public Guid ID { get; } = Guid.Empty;
        public string UserData => "";
        public int MaxExecutions => 0;
        public int MaxUsageDays => 0;
        public int CurrentUsageDays => 0;
        public DateTime DateExpires => DateTime.MinValue;

        /// <summary>Nothing is stored, so there is nothing to load.</summary>
        public bool Load() => false;
        public void Save() { }
        public void Remove() { LicenseCode = ""; }
        public string GetLocalMachineCodeAsString() => Environment.MachineName;
        public string DeactivateLocally() => "";
        public void CreateDeactivationRecord(string id) { }
        public bool IsDeactivationRecordPresent(string id) => false;
        public void DeleteDeactivationRecord(string id) { }
        public void DeleteDeactivationRecord() { }
    }

    /// <summary>What LicenseManager.Validate hands back: a wrapper around a never-valid licence.</summary>
    public class CryptoLicenseWrapper : License
    {
        public CryptoLicenseWrapper(CryptoLicense license) { CryptoLicense = license; }
        public CryptoLicense CryptoLicense { get; }
        public override string LicenseKey => CryptoLicense.LicenseCode;
        public override void Dispose() { }
    }

    public class CryptoLicenseProvider : LicenseProvider
    {
        static readonly System.Collections.Generic.Dictionary<Type, CryptoLicense> licenses = new System.Collections.Generic.Dictionary<Type, CryptoLicense>();

        public static void SetLicense(Type type, CryptoLicense license)
        {
            lock (licenses) { licenses[type] = license; }
        }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            CryptoLicense license;
            lock (licenses)
            {
                if (!licenses.TryGetValue(type, out license) || license == null)
                    license = new CryptoLicense();
            }
            return new CryptoLicenseWrapper(license);
        }
    }
}
