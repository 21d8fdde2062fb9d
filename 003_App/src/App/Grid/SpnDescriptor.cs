using System.Windows.Forms;

namespace App.Grid
{
    /// <summary>
    /// SPN Listenelement
    /// </summary>
    class SpnDescriptor
    {
        /// <summary>
        /// Data holder for one SPN list entry. Nothing is validated; strings stay null and the
        /// number stays 0 until set.
        /// </summary>
        int _spn_Number;
        string _spn_Name;
        string _spn_Desc;
        string _spn_unit;

        public int SPN_Number
        {
            get
            {
                return _spn_Number;
            }
            set
            {
                _spn_Number = value;
            }
        }

        public string SPN_Name
        {
            get
            {
                return _spn_Name;
            }
            set
            {
                _spn_Name = value;
            }
        }

        public string SPN_Desc
        {
            get
            {
                return _spn_Desc;
            }
            set
            {
                _spn_Desc = value;
            }
        }

        public string SPN_Unit
        {
            get
            {
                return _spn_unit;
            }
            set
            {
                _spn_unit = value;
            }
        }


    }
}
