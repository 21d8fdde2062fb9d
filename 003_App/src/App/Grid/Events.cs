/*
 * Small data holders for the grid. MenuCheckEventArgs carries a checked state and a ChannelKind,
 * FindOptions holds search settings (text, case sensitivity, direction, whole word), and
 * CheckedItem is the item-plus-flag pair that CheckedItemList stores and sorts.
 */
using System;
using Zaltarix.SAE_J1939.SAE_Items;

namespace App.Grid
{
    /// <summary>
    /// IsChecked starts false, and MenuControl keeps the enum's default value until it is assigned.
    /// </summary>
    internal class MenuCheckEventArgs : EventArgs
    {
        bool chck = false;
        ChannelKind mnItmCtrl;

        public bool IsChecked
        {
            get
            {
                return chck;
            }
            set
            {
                chck = value;
            }
        }

        public ChannelKind MenuControl
        {
            get
            {
                return mnItmCtrl;
            }
            set
            {
                mnItmCtrl = value;
            }
        }
    }

    /// <summary>
    /// All flags start false, and TextToFind stays null until it is set.
    /// </summary>
    internal class FindOptions
    {
        private string findText;
        private bool caseSensitive = false;
        private bool up = false;
        private bool wholeWord = false;

        public string TextToFind
        {
            get { return findText; }
            set { findText = value; }
        }

        public bool Case
        {
            get { return caseSensitive; }
            set { caseSensitive = value; }
        }

        public bool Up
        {
            get { return up; }
            set { up = value; }
        }

        public bool Whole
        {
            get { return wholeWord; }
            set { wholeWord = value; }
        }
    }

    /// <summary>
    /// An entry starts with no item and unchecked. CheckedItemList sets IsChecked to true when it
    /// creates one.
    /// </summary>
    internal class CheckedItem
    {
        private SAE_Item_Base chItem = null;
        private bool isCh = false;
        public SAE_Item_Base SAE_Item { get { return chItem; } set { chItem = value; } }
        public bool IsChecked { get { return isCh; } set { isCh = value; } }

    }
}
