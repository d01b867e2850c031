/*
 * Turns each of the builder's report inputs into a ReportTemplateInfo and sends them, with the
 * chosen outputs, to a renderer proxy. The proxy is created once and shared statically by every
 * instance and by the static CreateReport overloads. When more than one template is rendered, only
 * outputs whose format supports stitching are passed on.
 */
using System;
using System.Collections.Generic;
using dalraRa.ReportingCore;
using dalraRa.ReportingCoreBase;
using dalraRa.Common;

namespace dalraRa.ReportingRuntime
{
  class HtmlExtExecutor : ReportBuilder.Executor
  {
    /// <summary>
    /// Created on the first CreateReport call and reused for every later call in the process.
    /// </summary>
    static RendererProxy renderer;

    public HtmlExtExecutor(ReportBuilder builder)
      : base(builder)
    {
    }

    public override void Run()
    {
      List<ReportTemplateInfo> templates = new List<ReportTemplateInfo>();

      foreach (ReportInput reportInput in Builder.Templates)
      {
        ReportTemplateInfo template = new ReportTemplateInfo();
        // Every input except the "Table of Contents" one is listed in the table of contents under
        // its own title.
        if (reportInput.Files.Name != "Table of Contents")
        {
          template.IncludeIntoToc = true;
          template.TocTitle = reportInput.TocTitle;
        }
        template.TemplateDirectory = reportInput.Files;
        template.DataDirectory = reportInput.DataSource.Directory;
        // An empty builder style falls back to the global default style.
        if (string.IsNullOrEmpty(Builder.ReportStyle))
        {
          template.Style = dalraRa.Common.GlobalProperties.DefaultReportStyle;
        }
        else
        {
          template.Style = Builder.ReportStyle;
        }
        templates.Add(template);
      }

      List<IReportOutput> outputs;

      // A single template keeps every output. With several templates, only outputs whose format
      // supports stitching are kept, and format names with no known description are dropped.
      if (templates.Count == 1)
      {
        outputs = Builder.Outputs;
      }
      else
      {
        List<IReportOutput> selectedOutputs = new List<IReportOutput>(Builder.Outputs.Count);
        foreach (IReportOutput output in Builder.Outputs)
        {
          FormatDescription format = ReportFormatDescriptions.GetFormatByName(output.Format);
          if (format != null && format.SupportStitching)
          {
            selectedOutputs.Add(output);
          }
        }
        outputs = selectedOutputs;
      }

      // send request to renderer to create report
      CreateReport(templates.ToArray(), outputs.ToArray());
    }

    /// <summary>
    /// Convenience overload that wraps one template and one output into arrays.
    /// </summary>
    public static void CreateReport(ReportTemplateInfo template, IReportOutput output)
    {
      CreateReport(
        new ReportTemplateInfo[] { template },
        new IReportOutput[] { output });
    }
    public static void CreateReport(ReportTemplateInfo[] templates, IReportOutput[] outputs)
    {
      if (renderer == null)
      {
        renderer = RendererProxy.Create();
      }
      renderer.CreateReport(templates, outputs);
    }
  }
}
