using System;
using System.Collections.Generic;

namespace App.Grid
{
  /// <summary>
  /// Class handling frames of one PGN, kept by source and destination address
  /// </summary>
  class FrameCollection
  {
    bool bRozbaleno = false;

    public bool Rozbaleno
    {
      get { return bRozbaleno; }
      set { bRozbaleno = value; }
    }
    /// <summary>
    /// List of all frames of this PGN
    /// </summary>
    public List<PgnFrame> Frames = new List<PgnFrame>();

    /// <summary>
    /// Indexer for getting particular one PGN content
    /// </summary>
    /// <param name="sourceAddress">Source address</param>
    /// <param name="destinationAddress">Destination address</param>
    /// <returns></returns>
    public PgnFrame this[byte sourceAddress, Nullable<byte> destinationAddress]
    {
      get
      {
        // Returns null when no frame has this address pair.
        int i = this.IndexOfFrame(sourceAddress, destinationAddress);
        if (i > -1) return Frames[i];
        return null;
      }

    }

    /// <summary>
    /// Number of stored frames
    /// </summary>
    public int Count
    {
      get { return Frames.Count; }
    }

    /// <summary>
    /// method checking if PGN has been changed
    /// </summary>
    /// <param name="sourceAddress">Source address</param>
    /// <param name="destinationAddress">Destination address</param>
    /// <param name="sData">Data that should be checked</param>
    /// <returns></returns>
    public bool IsDifferent(byte sourceAddress, Nullable<byte> destinationAddress, byte[] sData)
    {
      PgnFrame oDS = this[sourceAddress, destinationAddress];
      // A missing frame or a different data length counts as changed before any byte is compared.
      if (oDS == null) return true;
      if (oDS.DataLength != sData.Length) return true;
      for (int i = 0; i < sData.Length; i++)
      {
        if (sData[i] != oDS[i])
          return true;
      }
      return false;
    }

    /// <summary>
    /// Method for searching index of required frame stored in frame list
    /// </summary>
    /// <param name="sourceAddress">Source address</param>
    /// <param name="destinationAddress">Destination address</param>
    /// <returns></returns>
    private int IndexOfFrame(byte sourceAddress, Nullable<byte> destinationAddress)
    {
      // A null destination matches only frames with no destination. If several frames share the
      // pair, the first one wins.
      for (int i = 0; i < Frames.Count; i++)
      {
        if (Frames[i].SourceAddress == sourceAddress)
        {
          if (Frames[i].DestinationAddress == destinationAddress)
          {
            return i;
          }
        }
      }
      return -1;
    }

    /// <summary>
    /// Method for paste content of one PGN
    /// </summary>
    /// <param name="sPGN"></param>
    public void AddOrMerge(PgnFrame sPGN)
    {
      int i = this.IndexOfFrame(sPGN.SourceAddress, sPGN.DestinationAddress);
      if (i == -1)
      {
        Frames.Add(sPGN);
      }
      else
      {
        // The stored frame object is kept and only its data is replaced. The incoming frame's
        // other fields, including its PGN, are ignored.
        Frames[i].SetData(sPGN.Data);
      }
    }

    /// <summary>
    /// method for getting frame for given addresses, creating it when missing, and pasting new data into it
    /// </summary>
    /// <param name="sDS">PGN definition</param>
    /// <param name="sourceAddress">Source address</param>
    /// <param name="destinationAddress">Destination address</param>
    /// <param name="sPGN_New">New data</param>
    /// <returns></returns>
    public PgnFrame GetOrCreate(PgnDefinition sDS, byte sourceAddress, Nullable<byte> destinationAddress, byte[] sPGN_New)
    {
      int i = this.IndexOfFrame(sourceAddress, destinationAddress);
      if (i == -1)
      {
        // A new frame is sized from the incoming data (from the definition without data), marked
        // active, and takes its PGN from the definition.
        PgnFrame oFrame = new PgnFrame(sPGN_New?.Length ?? sDS.DataLength) { PGN_Number = sDS.PGN_Number, SourceAddress = sourceAddress, DestinationAddress = destinationAddress, IsActive = true };
        Frames.Add(oFrame);
        if (sPGN_New != null)
        {
          oFrame.SetData(sPGN_New);
        }
        return oFrame;
      }

      // An existing frame is updated in place and the same object is returned.
      if (sPGN_New != null)
      {
        Frames[i].SetData(sPGN_New);
      }

      return Frames[i];
    }

    /// <summary>
    /// Method for changing source or destination address of stored frame
    /// </summary>
    /// <param name="sourceAddress">Source address</param>
    /// <param name="destinationAddress">Destination address</param>
    /// <param name="newAddress">New address</param>
    /// <param name="isSource">True for changing source address, false for destination address</param>
    public void UpdateAddress(byte sourceAddress, Nullable<byte> destinationAddress, byte newAddress, bool isSource)
    {
      // If no frame has these addresses, nothing changes.
      PgnFrame DS_J1939 = this[sourceAddress, destinationAddress];
      if (DS_J1939 != null)
      {
        if (isSource)
        {
          DS_J1939.SourceAddress = newAddress;
        }
        else DS_J1939.DestinationAddress = newAddress;
      }
    }
  }
}
