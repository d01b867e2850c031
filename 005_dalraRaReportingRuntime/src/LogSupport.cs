/*
 * Sends trace messages both to an optional ILog set through InitLogging and to the common Logger.
 * Subclasses call Trace or TraceUnconditionally; when no ILog is set, only the common Logger
 * receives the message.
 */
using ESRI.ArcGIS.esriSystem;
using System.Diagnostics;

namespace dalraRa.ReportingRuntime
{
  public class LogSupport : ILogSupport
  {
    private ILog m_log;

    protected void Trace(string message, string category, TraceLevel level)
    {
      if (m_log != null)
      {
        // The numeric TraceLevel is used as the ILog message type, and the text combines category,
        // message and level.
        m_log.AddMessage((int)level, 0, "CATEGORY: " + category + "; MESSAGE: " + message + "; LEVEL: " + level.ToString());
      }
      dalraRa.Common.Logger.Trace(message, category, level);
    }

    protected void TraceUnconditionally(string message)
    {
      if (m_log != null)
      {
        // Unconditional messages are tagged with the numeric value of TraceLevel.Off.
        m_log.AddMessage((int)TraceLevel.Off, 0, message);
      }
      dalraRa.Common.Logger.TraceUnconditionally(message);
    }

    #region ILogSupport Members

    public void InitLogging(ILog log)
    {
      m_log = log;
    }

    #endregion
  }
}
