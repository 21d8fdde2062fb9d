/*
 * Declares MessageEnum, where YesNoCancel is 0 and Yes is 1.
 */
namespace DordeRel.DordeRelLibrary
{
    public enum MessageEnum {YesNoCancel, Yes}; 
}
