using System;
using System.Collections.Generic;

namespace Zaltarix.SAE_J1939.SAE_Declaration
{
    /// <summary>
    /// The CAN Event Arguments
    /// </summary>
    public class CAN_MessageEventArgs : Zaltarix_EventArgs
    {
        uint _messageId;

        byte[] _messageData;
        
        long _timestamp;
        
        /// <summary>
        /// Starts at -1 until a length is set. CopyTo does not transfer it, so a copied target
        /// keeps its own DataLength.
        /// </summary>
        int _dataLength = -1;
        
        public CAN_MessageEventArgs()
            : base()
        {
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public uint ID
        {
            get 
            {
                return _messageId;
            }
            set
            {
                _messageId = value;
            }
        }

        /// <summary>
        /// Gets the length of the CAN Data.
        /// </summary>
        /// <value>The length.</value>
        public int DataLength
        {
            get
            {
                return _dataLength;
            }
            set
            {
                _dataLength = value;
            }
        }

        /// <summary>
        /// Gets the CAN Data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data
        {
            get
            {
                return _messageData;
            }
            set
            {
                _messageData = value;
            }
        }

        /// <summary>
        /// Gets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public long TimeStamp
        {
            get
            {
                return _timestamp;
            }
            set
            {
                _timestamp = value;
            }
        }

        /// <summary>
        /// Codiert CAN Daten
        /// </summary>
        /// <param name="o"></param>
        internal override void CopyTo(object o)
        {
            // A target of another type is skipped without error. Data is copied into a new array,
            // so the target never shares the source buffer. Data must not be null here.
            CAN_MessageEventArgs e = o as CAN_MessageEventArgs;
            if (e != null)
            {
                e.ID = ID;
                e.TimeStamp = TimeStamp;
                e.Data = new byte[Data.Length];
                Data.CopyTo(e.Data,0);
            }
        }

        /// <summary>
        /// Returns an empty object of this exact type, so the queue can fill empty slots with the
        /// right subtype before copying into them.
        /// </summary>
        public override Zaltarix_EventArgs GetInstance()
        {
            return new CAN_MessageEventArgs();
        }
    }
}
