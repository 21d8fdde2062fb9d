/*
 * Outcome codes for loading; OK is 0, so default means success.
 */
namespace Zaltarix.SAE_J1939.SAE_Items
{
    public enum LoadResultEnum { OK, NotValidControlType, NotValidData, FileNotExists }
}
