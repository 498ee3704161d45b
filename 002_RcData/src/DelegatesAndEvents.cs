/*
 * Defines the handler signature and event data for reporting a new container size in kilobytes;
 * the data object holds one read-only long set when it is constructed.
 */
using System;

namespace RcData
{
    // DELEGATES
    public delegate void ContainerSizeKBChangedEventHandler(object sender, ContainerSizeKBChangedEventArgs e);


    // EVENTS

    public class ContainerSizeKBChangedEventArgs : EventArgs
    {
        readonly private long _ContainerSizeKB;
        public ContainerSizeKBChangedEventArgs(long sizeKB)
        {
            _ContainerSizeKB = sizeKB;
        }

        public long ContainerSizeKB
        {
            get { return _ContainerSizeKB; }
        }


    }

}
