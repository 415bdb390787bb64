/*
 * Declares a comparison of two objects that returns the differences found as a list.
 */
using System.Collections.Generic;

namespace WICReaderCE.Controllers.Comparer
{
    interface IWICDataComparer
    {
        List<Difference> Compare(object obj1, object obj2);
    }
}
