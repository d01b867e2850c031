/*
 * Builds a tree of row groups from an XML report. The report definition's sort and group elements
 * choose the fields, and the data rows are located in the main document. Recursive partitioning
 * then produces nested DataGroup nodes whose leaves hold rows in sort order. Numeric and
 * Numeric<T> provide generic addition through a compiled expression tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using dalraRa.ReportingCoreBase;
using HTMLext.Base.Order;

namespace dalraRa.ReportingCore
{
  public static class Numeric 
  {
    public static T Add<T>(T left, T right)
    {
      // Each closed type T gets its own Numeric<T>, so the addition expression is compiled once
      // per type, on first use.
      return Numeric<T>.Add(left, right);
    }

    public static T Zero<T>()
    {
      // default(T) is zero only for numeric value types; for reference types it is null.
      return default(T);
    }
  }

  class Numeric<T>
  {
    public static readonly Func<T, T, T> Add;

    static Numeric()
    {
      Add = CreateExpression<T, T, T>(System.Linq.Expressions.Expression.Add);
    }

    private static Func<T1, T2, TResult> CreateExpression<T1, T2, TResult>(
        Func<System.Linq.Expressions.Expression,
             System.Linq.Expressions.Expression,
             System.Linq.Expressions.BinaryExpression> body)
    {
      try
      {
        var left = System.Linq.Expressions.Expression.Parameter(typeof(T1), "left");
        var right = System.Linq.Expressions.Expression.Parameter(typeof(T2), "right");
        var res = System.Linq.Expressions.Expression.Lambda<Func<T1, T2, TResult>>(
          body(left, right), left, right);

        return res.Compile();
      }
      catch (Exception e)
      {
        // If T has no + operator, building the lambda throws above. The returned delegate then
        // rethrows that message on every call, so the type initializer itself does not fail.
        return (T1 arg1, T2 arg2) => { throw new InvalidOperationException(e.Message); };
      }
    }
  }

  public class SortGroupMultiple
  {
    private SortGroupMultiple(XPathNavigator main, XPathNavigator report)
    {
      this.main = main.Clone();
      this.report = report.Clone();
    }

    static public DataGroup FormSource(XPathNavigator main, XPathNavigator report)
    {
      // The constructor clones both navigators, so the caller's navigators keep their positions
      // while this instance moves its own copies.
      var s = new SortGroupMultiple(main, report);
      return s.Form();
    }

    DataGroup Form()
    {
      sort = report.Clone();
      // Only the first field under sort is used. When sort is missing or has no field, sortField
      // stays "" and every sort key reads as "".
      needSort = sort.MoveToChild("sort", "");
      if (needSort)
      {
        XPathNavigator sortNode = sort.SelectSingleNode("field");
        if (sortNode != null)
          sortField = sortNode.GetAttribute("name", "");
      }
      group = report.Clone();
      needGroup = group.MoveToChild("group", "");

      // Rows are first looked for as data elements under the fixed path. Only when there are none
      // is the text of /Report/ReportInfo/DataPath appended to that path instead.
      XPathNodeIterator isource = main.Select(DefaultPathTo + "data");
      if (isource.Count == 0)
      {
        XPathNavigator dataLocation = main.SelectSingleNode(@"/Report/ReportInfo/DataPath");
        if (dataLocation != null)
          isource = main.Select(DefaultPathTo + dataLocation.Value);
      }
      sourceNavigators = new XPathNavigator[isource.Count];
      int count = 0;
      while (isource.MoveNext())
      {
        sourceNavigators[count++] = isource.Current.Clone();
      }
      if (needGroup)
      {
        // Group fields are kept in document order, so the first one becomes the outermost level.
        XPathNodeIterator gr = group.SelectChildren("field", "");
        while (gr.MoveNext())
        {
          string field = gr.Current.GetAttribute("name", "");
          groupFields.Add(field);
        }
      }
      // At every level, the row lists passed down hold indexes into sourceNavigators.
      int[] start = Integer.GetNatural(sourceNavigators.Length);
      var res = Form(0, start);
      return res;
    }

    DataGroup Form(int grId, int[] rowsId)
    {
      DataGroup res = new DataGroup()
      {
        Data = new List<XPathNavigator>(),
        GroupName = ""
      };

      // Recursion ends once every group field has been used. A leaf keeps GroupName "" and Sons
      // null, and with no group fields the root itself is a leaf.
      if (grId == groupFields.Count)
      {
        // If all groups are used, let's process the sorting.
        int[] sOrd = Integer.GetNatural(rowsId.Length);
        if (needSort)
        {
          var sortF = GetColumnByName(rowsId, sortField);
          sOrd = SortIntegers.Sort(sOrd, sortF, "", "");
        }
        // sOrd holds positions within rowsId, not source indexes, hence the rowsId[row] lookup.
        foreach (var row in sOrd)
          res.Data.Add(sourceNavigators[rowsId[row]]);
        return res;
      }

      // GroupName of an inner node is the field expression itself, not the grouped value.
      var field = groupFields[grId];
      res = new DataGroup()
      {
        Sons = new List<DataGroup>(),
        GroupName = field,
        Data = new List<XPathNavigator>()
      };

      var names = GetColumnByName(rowsId, field);
      var sf = GetColumnByName(rowsId, sortField);
      // SortByGroups receives group keys and sort keys as parallel arrays and returns each group
      // as positions into them. These positions are mapped back to source indexes before
      // recursing.
      var groups = SortIntegers.SortByGroups(names, "", "", sf, "", "");
      foreach (var gr in groups)
      {
        var ids = new int[gr.Length];
        for (int i = 0; i < gr.Length; i++)
        {
          ids[i] = rowsId[gr[i]];
        }
        var sub = Form(grId + 1, ids);
        // Each node's Data holds every row of its subtree in child order, so a caller can read all
        // rows at any level without walking Sons.
        res.Data.AddRange(sub.Data);
        res.Sons.Add(sub);
      }
      return res;
    }

    string[] GetColumnByName(IList<int> rowsId, string field)
    {
      int n = rowsId.Count;
      string[] res = new string[n];
      for (int i = 0; i < n; i++)
      {
        // An empty field yields "" for every row. Otherwise the field is evaluated as XPath
        // relative to each row, and a missing node also gives "".
        if (field.Length == 0)
        {
          res[i] = "";
          continue;
        }
        XPathNavigator v = sourceNavigators[rowsId[i]].SelectSingleNode(field);
        if (v != null)
          res[i] = v.Value;
        else
          res[i] = "";
      }
      return res;
    }

    string DefaultPathTo = "/Report/ReportData/ReportData/";

    XPathNavigator main;
    XPathNavigator report;
    bool needSort = false;
    bool needGroup = false;
    string sortField = "";
    List<string> groupFields = new List<string>();
    XPathNavigator sort;
    XPathNavigator group;
    XPathNavigator[] sourceNavigators;
  }

  public class DataGroup
  {
    public string GroupName { get; set; }
    public List<XPathNavigator> Data { get; set; }
    public List<DataGroup> Sons { get; set; }
  }

}
