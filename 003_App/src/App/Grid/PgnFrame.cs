using System;


namespace App.Grid
{
	/// <summary>
	// PGN frame with information about received PGN data.
	/// </summary>
	/// <remarks></remarks>
	internal class PgnFrame
	{
    
		private UInt32 pgnNumber;// PGN Number

		private byte sourceAddress;// SourceAddress

		private byte? destinationAddress;// DestinationAddress

		private bool rozbaleno;// Rozbaleno
		                       
        private bool isActive;// IsActive

		private UInt64  lastTxTime;// LastTxTime
		
        private UInt64 lastRxTime;// LastRxTime

		private int dataPosition;
		
        private byte[] data;

        private App.Grid.TransportSession transportSession;// TP

		/// <summary>
		// Default constructor
		/// </summary>
		/// <remarks></remarks>
		public PgnFrame()
		{
		}

		/// <summary>
		// Non Default Constructor
		/// Set data array size
		/// </summary>
		/// <remarks></remarks>
		public PgnFrame(
				int dataSize)
		{
			this.data = new byte[dataSize];
		}

		/// <summary>
		// PGN Number
		/// </summary>
		/// <remarks></remarks>
		public UInt32 PGN_Number
		{
			get
			{
				return this.pgnNumber;
			}
			set
			{
                this.pgnNumber = value;
			}
		}

		/// <summary>
		// SourceAddress
		/// </summary>
		/// <remarks></remarks>
		public byte SourceAddress
		{
			get
			{
				return this.sourceAddress;
			}
			set
			{
                this.sourceAddress = value;
			}
		}

		/// <summary>
		// DestinationAddress
		/// </summary>
		/// <remarks></remarks>
		public byte? DestinationAddress
		{
			get
			{
				return this.destinationAddress;
			}
			set
			{
                this.destinationAddress = value;
			}
		}

		/// <summary>
		// Rozbaleno
		/// </summary>
		/// <remarks></remarks>
		public bool Rozbaleno
		{
			get
			{
				return this.rozbaleno;
			}
			set
			{
                this.rozbaleno = value;
			}
		}

		/// <summary>
		// IsActive
		/// </summary>
		/// <remarks></remarks>
		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
                this.isActive = value;
			}
		}

		/// <summary>
		// LastTxTime
		/// </summary>
		/// <remarks></remarks>
		public UInt64 LastTxTime
		{
			get
			{
				return this.lastTxTime;
			}
			set
			{
                this.lastTxTime = value;
			}
		}

		/// <summary>
		// LastRxTime
		/// </summary>
		/// <remarks></remarks>
		public UInt64 LastRxTime
		{
			get
			{
				return this.lastRxTime;
			}
			set
			{
                this.lastRxTime = value;
			}
		}

		/// <summary>
		// Size of the data array
		/// </summary>
		/// <remarks></remarks>
		public int DataLength
		{
			// Reports 0 when no array is allocated, as after the default constructor, so callers
			// can read the length without a null check.
			get
			{
				if ((this.Data != null))
				{
					return this.Data.Length;
				}
				return 0;
			}
		}

		/// <summary>
		// Offset of the data in Linkdata array.
		/// </summary>
		/// <remarks></remarks>
		public int DataPosition
		{
			// Not checked against the length of Data here.
			get
			{
				return this.dataPosition;
			}
			set
			{
				this.dataPosition = value;
			}
		}

		/// <summary>
		// Data of the frame(s).
		/// </summary>
		/// <remarks></remarks>
		public byte[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}

		/// <summary>
		// Byte array indexer
		/// </summary>
		/// <remarks></remarks>
		public byte this[
				int index]
		{
			// The getter throws on an index outside the array. The setter ignores indices at or
			// past the length, but a negative index still throws. Both accessors throw
			// NullReferenceException when no array is allocated.
			get
			{
				return this.data[index];
			}
			set
			{
				if ((index < this.data.Length))
				{
					this.data[index] = value;
				}
			}
		}

		/// <summary>
		// Clones array
		/// </summary>
		/// <remarks></remarks>
		public void SetData(
				byte[] source)
		{
			// Copies the array, so later changes to source do not reach this frame. A null source
			// throws NullReferenceException.
			this.data = (byte[])source.Clone();
		}

		/// <summary>
		// Sets size of array.
		/// </summary>
		/// <remarks></remarks>
		public void AllocateData(
				int dataSize)
		{
			// Replaces any existing data with a zero-filled array. A negative size throws
			// OverflowException.
			this.data = new byte[dataSize];
		}

		/// <summary>
		// TP
		/// </summary>
		/// <remarks></remarks>
		public App.Grid.TransportSession TP
		{
			get
			{
				return this.transportSession;
			}
			set
			{
                this.transportSession = value;
			}
		}

		/// <summary>
		// Copies the header fields into a new frame without data.
		/// </summary>
		/// <remarks></remarks>
		public App.Grid.PgnFrame CloneHeader()
		{
            // Data, DataPosition and TP are left out, so the copy has DataLength 0, DataPosition 0
            // and no transport session.
            return new App.Grid.PgnFrame
            {
                PGN_Number = PGN_Number,
                DestinationAddress = DestinationAddress,
                IsActive = IsActive,
                LastRxTime = LastRxTime,
                LastTxTime = LastTxTime,
                Rozbaleno = Rozbaleno,
                SourceAddress = SourceAddress
            };
		}
    }

}
