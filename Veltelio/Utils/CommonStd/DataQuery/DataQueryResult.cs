/*
 * Carries the search, paging and sort parameters of a query, and a result that holds total and
 * filtered counts plus the returned items.
 */
using System.Collections.Generic;

namespace Veltelio.Utils.CommonStd.DataQuery
{
  public class DataQueryRequest
  {
    public string SearchBy { get; set; }
    public int Take { get; set; }
    public int Skip { get; set; }
    public string SortBy { get; set; }
    public bool SortDirAscending { get; set; }
  }

  public class DataQueryResult<T>
  {
    public int TotalResultsCount { get; set; }
    public int FilteredResultsCount { get; set; }
    public List<T> Items { get; set; }
  }
}
