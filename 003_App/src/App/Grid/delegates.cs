/*
 * Internal callback signatures for grid events. Every delegate here returns void and takes one
 * event-args object, except ChangeEventHandler and ErrorEventHandler, which also receive the
 * sender. Some args types are shared: ProgressEventArgs by SessionEventHandler and
 * ProgressEventHandler, and HeaderCellEventArgs by ChangeEventHandler and RequestEventHandler.
 */
namespace App.Grid
{
    internal delegate void ItemEventHandler(MessageEventArgs e);
    internal delegate void RecordEventHandler(MacroButtonEventArgs e);
    internal delegate void PropertiesEventHandler(GaugeEventArgs e);
    internal delegate void SessionEventHandler(ProgressEventArgs e);
    internal delegate void TransferEventHandler(PgnEventArgs e);
    internal delegate void StatusEventHandler(MenuCheckEventArgs e);
    internal delegate void ChangeEventHandler(object sender, HeaderCellEventArgs e);
    internal delegate void ResponseEventHandler(DataItemEventArgs e);
    internal delegate void RequestEventHandler(HeaderCellEventArgs e);
    internal delegate void DataEventHandler(DataEventArgs e);
    internal delegate void ProgressEventHandler(ProgressEventArgs e);
    internal delegate void ModeEventHandler(PgnMessageEventArgs e);
    internal delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
    internal delegate void ValueEventHandler(SpnChangedEventArgs e);
    internal delegate void ControlEventHandler(ControlEventArgs e);
    /// <summary>
    /// The args are passed by ref, so a handler may assign a new instance and the raiser sees that
    /// instance after the call.
    /// </summary>
    internal delegate void ValidationEventHandler(ref ValidationEventArgs e);
}
