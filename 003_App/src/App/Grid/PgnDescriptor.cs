using System.Windows.Forms;

namespace App.Grid
{
    /// <summary>
    /// PGN Listenelement
    /// </summary>
    class PgnDescriptor
    {
        /// <summary>
        /// Data holder for one PGN list entry. Nothing is validated; strings stay null and the
        /// number stays 0 until set.
        /// </summary>
        int _pgn_Number;
        string _PGN_Label;
        string _PGN_Abreviation;
        string _PGN_Comment;

        public int PGN_Number
        {
            get
            {
                return _pgn_Number;
            }
            set
            {
                _pgn_Number = value;
            }
        }

        public string PGN_Label
        {
            get
            {
                return _PGN_Label;
            }
            set
            {
                _PGN_Label = value;
            }
        }

        public string PGN_Abreviation
        {
            get
            {
                return _PGN_Abreviation;
            }
            set
            {
                _PGN_Abreviation = value;
            }
        }

        public string PGN_Comment
        {
            get
            {
                return _PGN_Comment;
            }
            set
            {
                _PGN_Comment = value;
            }
        }



    }
}
