using System;


namespace App.Grid
{
	/// <summary>
	// Spn Event Args with information about received PGN data.
	/// </summary>
	/// <remarks></remarks>
	internal class SpnChangedEventArgs: System.EventArgs 
	{
    
		/// <summary>
		/// Plain storage whose setters do no checks. The code raising the event must fill in every
		/// value, and ParentPGN may be left null.
		/// </summary>
		private UInt32 spnNumber;// SPN Number

		private App.Grid.PgnDefinition parentPgn;// ParentPGN

		private byte sourceAddress;// SourceAddress

		/// <summary>
		/// Unlike sourceAddress this is nullable, so a missing destination is stored as null rather
		/// than as some byte value.
		/// </summary>
		private byte? destinationAddress;// DestinationAddress

		private double newValue;// SPN New Value

        private double oldValue;// SPN Old Value

        private Spn spn;// Spn

		/// <summary>
		// SPN Number
		/// </summary>
		/// <remarks></remarks>
		public UInt32 SPN_Number
		{
			get
			{
				return this.spnNumber;
			}
			set
			{
				this.spnNumber = value;
			}
		}

		/// <summary>
		// ParentPGN
		/// </summary>
		/// <remarks></remarks>
		public PgnDefinition ParentPGN
		{
			get
			{
				return this.parentPgn;
			}
			set
			{
				this.parentPgn = value;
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
		// Value
		/// </summary>
		/// <remarks></remarks>
		public double SPN_NewValue
		{
			get
			{
                return this.newValue;
			}
			set
			{
                this.newValue = value;
			}
		}

        /// <summary>
        /// old SPN value
        /// </summary>
        public double SPN_OldValue
        {
            get
            {
                return this.oldValue;
            }
            set
            {
                this.oldValue = value;
            }
        }
    }

}
