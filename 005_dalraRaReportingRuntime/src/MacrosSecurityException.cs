/*
 * Exception always raised with message code 80273.
 */
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
  public class MacrosSecurityException : BAGPException
  {
    public MacrosSecurityException() : base(80273)
    {
    }
  }
}
