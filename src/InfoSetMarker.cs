using Zalbetia;
using System;
using System.Windows.Forms;

namespace Zalbetia
{
    /**
     * Enum to help mark the kind of information set.
     */
    public enum InfoSetMarker
    {
        /// <summary>
        /// Default when no kind of information set is marked.
        /// </summary>
        None,
        PatientInfo,
        ColumnMap,
        SpotInfo
    }
}
