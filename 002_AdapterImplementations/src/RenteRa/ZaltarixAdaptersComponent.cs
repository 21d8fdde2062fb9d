using System;
using System.Collections.Generic;
using System.ComponentModel;
using AdapterImplementations;

namespace RenteRa
{
    /// <summary>
    /// Discovers the connected adapters (Kvaser channels, then the CanLab adapter), opens the one
    /// chosen for each of the window's two channels at Bauds, and holds the two virtual adapters the
    /// window uses without a valid licence.
    /// </summary>
    public class ZaltarixAdaptersComponent : Component
    {
        int bauds;
        ZaltarixAdapterCAN_Base chosen1, chosen2;

        public ZaltarixAdaptersComponent(IContainer container)
        {
            container.Add(this);
            VirtualAdapters = new List<ZaltarixAdapterCAN_Base>
            {
                new ZaltarixAdapterCAN_Base(new ZaltarixAdapterSpecification(Enum_TypeOfAdapterCAN.Zaltarix_V_1_1, 0, 0, "Virtual adapter 1")),
                new ZaltarixAdapterCAN_Base(new ZaltarixAdapterSpecification(Enum_TypeOfAdapterCAN.Zaltarix_V_1_1, 1, 0, "Virtual adapter 2"))
            };
        }

        /// <summary>Raised after ChooseAdapter_1 opened its adapter.</summary>
        public event EventHandler NewChosenAdapter_1;

        /// <summary>Raised after ChooseAdapter_2 opened its adapter.</summary>
        public event EventHandler NewChosenAdapter_2;

        /// <summary>Adapters found by the last FindConnectedAdapters; never null.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ZaltarixAdapterCAN_Base> ListOfAdapters { get; private set; } = new List<ZaltarixAdapterCAN_Base>();

        /// <summary>Two loopback adapters, not in ListOfAdapters.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<ZaltarixAdapterCAN_Base> VirtualAdapters { get; }

        /// <summary>
        /// Bit rate in kb/s that chosen adapters open at. Changing it reopens the adapters now
        /// chosen at the new rate, without raising NewChosenAdapter_1/2 again.
        /// </summary>
        public int Bauds
        {
            get => bauds;
            set
            {
                if (bauds == value)
                    return;
                bauds = value;
                Reopen(chosen1);
                Reopen(chosen2);
            }
        }

        /// <summary>Rebuilds ListOfAdapters from both drivers' discovery.</summary>
        public void FindConnectedAdapters()
        {
            var found = new List<ZaltarixAdapterCAN_Base>();
            try
            {
                // null means a channel query failed: none listed.
                foreach (var spec in KvaserCanAdapter.DiscoverAdapters() ?? new List<ZaltarixAdapterSpecification>())
                    found.Add(new KvaserCanAdapter(spec));
            }
            catch (Exception)
            {
                // No CANlib on this machine: no Kvaser adapter.
            }
            foreach (var spec in ZaltarixAdapterCAN_AdapterCanLab.DiscoverAdapters())
                found.Add(new ZaltarixAdapterCAN_AdapterCanLab(spec));
            ListOfAdapters = found;
        }

        public void ChooseAdapter_1(ZaltarixAdapterCAN_Base adapter)
        {
            if (adapter != null && adapter.OpenAdapter(Bauds))
            {
                chosen1 = adapter;
                NewChosenAdapter_1?.Invoke(this, EventArgs.Empty);
            }
        }

        public void ChooseAdapter_2(ZaltarixAdapterCAN_Base adapter)
        {
            if (adapter != null && adapter.OpenAdapter(Bauds))
            {
                chosen2 = adapter;
                NewChosenAdapter_2?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Releases channel 1; the caller has closed the adapter itself.</summary>
        public void CloseAdapter_1()
        {
            chosen1 = null;
        }

        /// <summary>Releases channel 2; the caller has closed the adapter itself.</summary>
        public void CloseAdapter_2()
        {
            chosen2 = null;
        }

        void Reopen(ZaltarixAdapterCAN_Base adapter)
        {
            if (adapter == null)
                return;
            adapter.CloseAdapter();
            adapter.OpenAdapter(bauds);
        }
    }
}
