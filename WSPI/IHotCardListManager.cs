/*
 * Declares two lookups that return lists of hot card records for a PAN, one of which also takes a
 * BIN.
 */
using System;
using System.Collections.Generic;
using RentaRa.WSPI;

namespace WSPI
{
    public interface IHotCardListManager
    {
        List<HotCardRecord> Find(String pan, String bin);
        List<HotCardRecord> Find(String pan);
    }
}
