/*
 * Exposes a property name, untyped source and target lists, and a boolean check on a given name.
 */
using System.Collections.Generic;
using System.Collections;

namespace dalraRa.ReportTemplates
{
  public interface IMergeScope
  {
    string Property
    {
      get;
    }

    IList Source
    {
      get;
    }

    IList Target
    {
      get;
    }

    bool FreeName(string name);
  }
}
