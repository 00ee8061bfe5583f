using System;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// Holds the two optional date ranges and the flags for each; every field starts as null or
    /// false.
    /// </summary>
    public class DateFilters
    {
        public DateTime? SentStartDate = null;
        public DateTime? SentEndDate = null;
        public DateTime? RecieveStartDate = null;
        public DateTime? RecieveEndDate = null;
        public bool Sentdatechecked = false;
        public bool Reciveddatechecked = false;
    }
}
