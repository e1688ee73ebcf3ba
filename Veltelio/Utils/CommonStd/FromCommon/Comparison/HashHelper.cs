/*
 * Combines hash codes in order, so the same items in a different order give a different result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Veltelio.Utils.CommonStd.FromCommon.Comparison
{
  public static class HashHelper
  {
    public static int CombineHash<T>(T itemFirst, T itemSecond)
    {
      return CombineHash(new[] {itemFirst, itemSecond});
    }

    public static int CombineHash<T>(T itemFirst, T itemSecond, params T[] itemsRemaining)
    {
      return CombineHash(new[] { itemFirst, itemSecond }.Concat(itemsRemaining));
    }

    public static int CombineHash<T>(IEnumerable<T> itemList)
    {
      // Example: hashes 1 and 2 give (17*31+1)*31+2 = 16370. A null item throws
      // NullReferenceException.
      return itemList.Aggregate(17, (total, next) => total*31 + next.GetHashCode());
    }
  }
}
