/*
 * Declares two search targets, Index and Store, as an enumeration.
 */
using System;

namespace PrinoVex.ISearch
{
    public enum SearchDirectory
    {
        Index,
        Store
    }
}
