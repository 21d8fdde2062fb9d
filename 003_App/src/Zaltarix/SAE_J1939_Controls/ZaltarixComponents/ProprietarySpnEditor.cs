using System.ComponentModel;
using System.Drawing.Design;

namespace Zaltarix.SAE_J1939_Controls.ZaltarixComponents
{
    /// <summary>
    /// Designer editor named by the controller's proprietary and undocumented SPN properties. The
    /// program never shows a designer grid, so it keeps the base behaviour.
    /// </summary>
    internal class ProprietarySpnEditor : UITypeEditor
    {
    }

    /// <summary>
    /// Designer converter named by the controller's proprietary SPN property; base behaviour.
    /// </summary>
    internal class ProprietarySpnConverter : TypeConverter
    {
    }

    /// <summary>
    /// Designer converter named by the controller's undocumented SPN property; base behaviour.
    /// </summary>
    internal class UndocumentedSpnConverter : TypeConverter
    {
    }
}
