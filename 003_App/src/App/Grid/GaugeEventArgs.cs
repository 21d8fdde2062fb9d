/*
 * Event data that carries a single DisplayItem in Gauge, which stays null until a caller assigns
 * it.
 */
using System;

namespace App.Grid
{
    class GaugeEventArgs : EventArgs
    {
        DisplayItem gauge;

        public GaugeEventArgs()
        {
        }

        public DisplayItem Gauge
        {
            get
            {
                return gauge;
            }
            set
            {
                gauge = value;
            }
        }
    }
}
