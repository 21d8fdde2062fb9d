using System;
using System.Linq;

namespace App.Grid
{
    /// <summary>
    /// CAN Nachrichten Struktur (ID + 8 Byte Daten)
    /// </summary>
    public class CanFrame
    {
        bool _invalid = false; 
        
        bool _extended = false;

        uint _id = 0;
       
        /// <summary>
        /// Kept separately from DataCAN.Length; ReadData bounds its reads by the array length, not
        /// by this value.
        /// </summary>
        int _length;
       
        byte[] _rxtxCan;
       
        long _timeStamp;

        public CanFrame()
        {
            // Every frame starts with an 8-byte zeroed payload.
            this.DataCAN = new byte[8];
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CanFrame"/> is invalid.
        /// </summary>
        /// <value><c>true</c> if invalid; otherwise, <c>false</c>.</value>
        public bool Invalid
        {
            get 
            {
                return _invalid;
            }
            set
            {
               _invalid = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="CanFrame"/> is extended.
        /// </summary>
        /// <value><c>true</c> if extended; otherwise, <c>false</c>.</value>
        public bool Extended
        {
            get 
            {
                return _extended;
            }
            set
            {
               _extended = value;
            }
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public uint ID
        {
            get 
            {
                return _id;
            }
            set
            {
               _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        public int Length
        {
            get 
            {
                return _length;
            }
            set
            {
               _length = value;
            }
        }

        /// <summary>
        /// Gets or sets the DataCAN.
        /// </summary>
        /// <value>The DataCAN.</value>
        public byte[] DataCAN
        {
            get 
            {
                return _rxtxCan;
            }
            set
            {
               _rxtxCan = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>The time stamp.</value>
        public long TimeStamp
        {
            get 
            {
                return _timeStamp;
            }
            set
            {
               _timeStamp = value;
            }
        }

        /// <summary>
        /// SA is the low byte of the identifier, e.g. 0x18EA0F03 gives 0x03.
        /// </summary>
        public byte SourceAddress
        {
            get 
            {
                return (byte)(ID & 0xFF);
            }
        }

        /// <summary>
        /// Returns the DA
        /// </summary>
        public byte? DestinationAddress
        {
            // In J1939, a PDU format below 240 (PDU1) carries the destination in the PDU specific
            // byte. From 240 up (PDU2) that byte is a group extension, so null is returned.
            // Example: 0x18EA0F03 has PF 0xEA (234), so the DA is 0x0F; 0x18FECA03 has PF 0xFE, so
            // the result is null.
            get 
            {
                byte pdu_format = (byte)((ID & 0xFF0000) >> 16);
                byte pdu_specific = (byte)((ID & 0xFF00) >> 8);
                if (pdu_format < 240)
                {
                    return pdu_specific;
                }

                return null;
            }
        }


        /// <summary>
        /// Gets a part of the data.
        /// </summary>
        public byte[] ReadData(int from, int length)
        {
            // Always returns length bytes. Positions past the end of DataCAN stay 0, e.g. from 6
            // and length 4 on 8 bytes gives bytes 6 and 7, then two zeros.
            byte[] b = new byte[length];
            for (int i = 0; i < length; i++)
            {
                if (from + i < DataCAN.Length)
                {
                    b[i] = DataCAN[from + i];
                }
            }
            return b;
        }


    }
}
