/*
 * Lays out one or more report templates and writes them to every requested output. CreateReport
 * picks a writer for each output format and sends formats without page layout to
 * CreateNonLayoutReport. It then runs two passes over all templates: a measure pass that counts
 * each template's pages, and a write pass that renders them with page numbers running on across
 * templates against a shared total. A table-of-contents template is measured last, from a data
 * source with one row per included template, and its page column is filled from the counted ranges
 * before anything is written. Within a template, RenderAndWrite walks chunks from the unwound
 * section tree, splits each across pages and tracks free space, page headers, details headers and
 * footers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using dalraRa.ReportingCoreBase;
using dalraRa.Shared;
using System.Security.Policy;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.CompilerServices;

namespace dalraRa.ReportingCore
{
    public class Renderer
    {
        private ReportDataSource data;
        private DynamicContentResolver resolver;
        private SectionTree rootSectionTree;
        /// <summary>
        /// Stack of page header groups, flattened by GetPageHeader. Entry 0 holds the template's
        /// fixed page headers, and each details header pushed by UnwindGroup is appended after it,
        /// so fixed headers print first and then the active details headers in push order.
        /// </summary>
        private List<Section[]> pageHeader;
        /// <summary>
        /// Page footer sections taken from the template. RenderAndWrite shadows this name with a
        /// local that holds the footer rendered for the page in progress.
        /// </summary>
        private Section[] pageFooter;
        private DataTree rootDataTree;
        private LayoutWriter[] writers;
        /// <summary>
        /// Height still free on the current page. It is reset to usable height minus footer height
        /// at each new page and lowered by every section written.
        /// </summary>
        private int freeSpaceOnPage;
        private readonly CompatibilityFlags compatibility;

        public const string PdfFormat = "pdf";
        public const string ExcelFormat = "xlsx";
        public const string ExcelFormat2 = "excel";
        public const string HtmlFormat = "html";
        public const string ZipFormat = "zip";
        public const string CsvFormat = "csv";
        public const string XmlFormat = "xml";
        public const string SimplifiedXmlFormat = "s.xml";
        public const string StrippedExcelFormat = "s.xlsx";
        public const string ConsoleFormat = "console";

        /// <summary>
        /// Only the template and its compatibility flags are set here. CreateReport must call
        /// BuildSectionTree and fill writers, data, resolver and rootDataTree before Measure or
        /// RenderAndWrite run.
        /// </summary>
        public Renderer(ReportTemplate reportTemplate)
        {
            this.ReportTemplate = reportTemplate;
            this.compatibility = reportTemplate.Compatibility;
        }

        public static DateTime? CurrentDate { get; set; }

        public static void InitPDFL()
        {
            BAPdfExporter.PdfExporter.InitLib();
        }

        public static void CreateReport(ReportTemplateInfo template, IReportOutput output)
        {
            CreateReport(new[] { template }, new[] { output });
        }

        public static void CreateReport(ReportTemplateInfo[] templates, IReportOutput[] outputs)
        {
            if (templates == null || templates.Length == 0)
            {
                throw new ArgumentOutOfRangeException("templates");
            }
            if (outputs == null || outputs.Length == 0)
            {
                throw new ArgumentOutOfRangeException("outputs");
            }

            var writers = new List<LayoutWriter>(outputs.Length);

            foreach (var output in outputs)
            {
                LayoutWriter writer;
                // The format is matched case-insensitively through ToLower. xlsx and excel share
                // the Excel writer, html and zip both use WriterToHtml with a different
                // constructor flag, and any other format is produced without page layout.
                switch (output.Format.ToLower())
                {
                    case PdfFormat:
                        writer = CreatePdfWriter();
                        break;
                    case ExcelFormat:
                    case ExcelFormat2:
                        writer = new WriterToExcel2007();
                        break;
                    case HtmlFormat:
                        writer = new WriterToHtml(false);
                        break;
                    case ZipFormat:
                        writer = new WriterToHtml(true);
                        break;
                    case CsvFormat:
                        writer = new WriterToCsv();
                        break;
                    case ConsoleFormat:
                        writer = new WriterToConsole();
                        break;

                    default:
                        // A non-layout format handles only a single template, so several templates
                        // together with such an output fail here. Otherwise that output is
                        // produced at once and no layout writer is added for it.
                        if (templates.Length > 1)
                        {
                            throw new NotSupportedException(string.Format("Cannot stitch multiple '{0}' reports", output.Format));
                        }
                        CreateNonLayoutReport(templates[0], output);
                        continue;
                }
                writer.Init(output);
                writers.Add(writer);
            }

            // Only non-layout outputs were requested, so both passes are skipped and no writer
            // needs closing.
            if (writers.Count == 0)
            {
                return;
            }

            var writerArray = writers.ToArray();
            List<Exception> errors = null;
            try
            {
                var renderers = new Renderer[templates.Length];
                Renderer tocRenderer = null;
                int pageNumber;
                int pageCount = 0;
                int tocIndex = -1;
                
                // render project(s)
                for (int i = 0; i < renderers.Length; i++)
                {
                    // First pass. Every template gets a renderer and a section tree, but only the
                    // non-TOC ones are measured now. Each measure restarts page numbering at zero,
                    // so PageCount is that template's own page count, which is added to the grand
                    // total.
                    var template = templates[i];
                    var renderer = new Renderer(template.GetTemplate());
                    renderers[i] = renderer;
                    renderer.BuildSectionTree();
                    if (template.IsToc)
                    {
                        tocRenderer = renderer;
                        tocIndex = i;
                        // renderer content is calculated later
                    }
                    else
                    {
                        renderer.writers = writerArray;
                        renderer.data = template.GetData();
                        renderer.resolver = new DynamicContentResolver(renderer.data, renderer);
                        renderer.rootDataTree = DataTree.Build(renderer.ReportTemplate, renderer.data);
                        renderer.Measure(i);
                        pageCount += renderer.PageCount;
                    }
                }

                if (tocRenderer != null)
                {
                    // render TOC entries
                    int j;
                    int tocRow;
                    // One row for each template with IncludeIntoToc, in template order. This order
                    // has to match the tocRow counter that fills PAGE below.
                    var table = new TocDataSource();
                    foreach (var template in templates)
                    {
                        if (!template.IncludeIntoToc)
                        {
                            continue;
                        }
                        var row = table.Table.NewRow();
                        row.SetValue("TITLE", template.TocTitle);
                        row.Store();
                    }

                    // render TOC
                    tocRenderer.writers = writerArray;
                    tocRenderer.data = table;
                    tocRenderer.resolver = new DynamicContentResolver(table, tocRenderer);
                    tocRenderer.rootDataTree = DataTree.Build(tocRenderer.ReportTemplate, table);
                    // The TOC is measured while its PAGE values are still unset, so its page count
                    // comes from rows that carry only titles. PAGE is filled in afterwards and is
                    // first used by the write pass.
                    tocRenderer.Measure(tocIndex);
                    // count rendered toc pages
                    pageCount += tocRenderer.PageCount;

                    // assign page ranges and output toc
                    for (j = 0, tocRow = 0, pageNumber = 1; j < renderers.Length; j++)
                    {
                        // if the project is to be included into toc, set project page
                        if (templates[j].IncludeIntoToc)
                        {
                            // Page numbers are 1-based and count the TOC's own pages wherever it
                            // sits. Example: a 1-page TOC not included, then A with 3 pages and B
                            // with 2, both included. j=0 raises pageNumber to 2, so A's row gets
                            // PAGE 2. pageNumber then becomes 5, and B's row gets PAGE 5.
                            table.Table.Rows[tocRow].SetValue("PAGE", pageNumber);
                            tocRow++;
                        }
                        pageNumber += renderers[j].PageCount;
                    }
                }

                // write section data to output
                pageNumber = 0;
                // Second pass. Each renderer starts from the page number the previous one ended on
                // and sees the total of all templates as its PageCount, so numbering runs through
                // the whole combined document.
                for (int i = 0; i < renderers.Length; i++)
                {
                    var renderer = renderers[i];
                    renderer.PageNumber = pageNumber;
                    renderer.PageCount = pageCount;
                    // write rendered sections to output
                    renderer.RenderAndWrite(false, i);
                    pageNumber = renderer.PageNumber;
                }
            }
            finally
            {
                // Every writer is closed, even if rendering threw or another writer failed to
                // close. Close failures are collected instead of thrown at once.
                foreach (var writer in writerArray)
                {
                    try
                    {
                        writer.Close();
                    }
                    catch(Exception e)
                    {
                        if (errors == null)
                        {
                            errors = new List<Exception>();
                        }
                        errors.Add(e);
                    }
                }
            }

            // Reached only when the try block completed normally. A single close failure is
            // rethrown as it is, and several are wrapped in an AggregateException.
            if (errors != null)
            {
                if (errors.Count == 1)
                {
                    throw errors[0];
                }
                else
                {
                    throw new AggregateException(errors);
                }
            }
        }

        /// <summary>
        /// WriterToPdf2 is built on WPF, which Mono does not have; creating it in a method of its
        /// own keeps the other formats from loading WPF when CreateReport is compiled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LayoutWriter CreatePdfWriter()
        {
            return new WriterToPdf2();
        }

        /// <summary>
        /// Handles the formats that need no page layout. Raw XML is copied straight into the opened
        /// stream, while the simplified-XML and stripped-Excel formats go through a RawDataWriter
        /// that is given data and template.
        /// </summary>
        private static void CreateNonLayoutReport(ReportTemplateInfo template, IReportOutput output)
        {
            RawDataWriter writer = null;
            using (var stream = output.Open())
            {
                var format = output.Format.ToLower();
                switch (format)
                {
                    case SimplifiedXmlFormat:
                        // When the template directory reports a pretty.xml file, that file is
                        // handed to WriterToPrettyXml. Without it, the simplified XML writer is
                        // used.
                        if (template.TemplateDirectory.Contains("pretty.xml"))
                        {
                            writer = new WriterToPrettyXml(FileSource.Create(template.TemplateDirectory, "pretty.xml"));
                        }
                        else
                        {
                            writer = new WriterToSimplifiedXml();
                        }
                        break;

                    case XmlFormat:
                        // Raw XML output is data.xml from the data directory, copied byte for
                        // byte. Neither the template nor a data source is read.
                        var bytes = template.DataDirectory.ReadAllBytes("data.xml");
                        stream.Write(bytes, 0, bytes.Length);
                        break;

                    case StrippedExcelFormat:
                        writer = new WriterToStrippedExcel2007();
                        break;

                    default:
                        // This is thrown after Open, so the output has already been opened by the
                        // time an unknown format is rejected.
                        throw new NotSupportedException("The output of type \"" + format + "\" is not supported");
                }
            }

            // The stream above is disposed by now. A RawDataWriter gets the output itself through
            // Init, after Data and Template have been set.
            if (writer != null)
            {
                writer.Data = template.GetData();
                writer.Template = template.GetTemplate();
                writer.Init(output);
                writer.Write();
            }
        }

        internal int PageCount { get; private set; }
        internal int PageNumber { get; private set; }
        internal ReportTemplate ReportTemplate { get; private set; }

        /// <summary>
        /// Runs a measure-only pass starting from page 0, and the pages opened during it become
        /// PageCount. CreateReport sets PageNumber again before the write pass.
        /// </summary>
        private void Measure(int subreportIndex)
        {
            PageNumber = 0;
            RenderAndWrite(true, subreportIndex);
            PageCount = PageNumber;
        }

        /// <summary>
        /// Measures sections that must stay whole, such as page headers, footers and details
        /// headers. PageEnumerator.First offers unlimited height, so each section comes back as a
        /// single piece, fed with data picked by GeneratePageHeaderOutput.
        /// </summary>
        private Section[] Measure(IEnumerable<Section> sections, OutputChunk currentChunk)
        {
            return GeneratePageHeaderOutput(sections, currentChunk).Select(chunk => this.resolver.Measure(chunk).First()).ToArray();
        }

        private void RenderAndWrite(bool measurePass, int subreportIndex)
        {
            PageSetup page = ReportTemplate.PageSetup;
            Thick margin = page.Margin;
            // Example: a page height of 1100 with top and bottom margins of 50 leaves 1000 for
            // sections and footer.
            int usableHeight = page.Height - margin.Top - margin.Bottom;

            // True when the FirstPageHeader compatibility flag is clear. While it is true, a page
            // opened during a top-level details row gets no page header, and it turns false the
            // first time a page header is printed.
            bool showHeaderOnFirstPage = ((compatibility & CompatibilityFlags.FirstPageHeader) == 0);

            foreach (var writer in writers)
            {
                // Every writer receives this template's data and starts the subreport, either in
                // measuring mode or in writing mode.
                writer.Data = data;
                if (measurePass)
                {
                    writer.StartMeasureSubreport(page, subreportIndex);
                }
                else
                {
                    writer.StartSubreport(page, subreportIndex);
                }
            }

            // No page is open yet and no space is free. The first turn of the inner loop always
            // reaches the page bookkeeping through firstPage, and that bookkeeping opens page 1.
            freeSpaceOnPage = 0;
            // These locals shadow the fields. pageFooter is the rendered footer of the page in
            // progress, written when the next page opens or after the last row. pageHeader is the
            // current row's details header, written once before the row's first non-null piece.
            Section[] pageFooter = null;
            Section[] pageHeader = null;
            bool forcePageBreak = false;
            bool firstPage = true;
            foreach (var row in UnwindTree(rootSectionTree, rootDataTree))
            {
                int totalHeaderHeight;
                // Header is set only on the first chunk of a leaf that has a details header.
                if (row.Header != null)
                {
                    if (measurePass)
                    {
                        pageHeader = Measure(row.Header, row);
                    }
                    else
                    {
                        pageHeader = Render(row.Header, row);
                    }
                    // The header's height is held back from the space offered to this row's
                    // pieces, so the header fits together with the piece that follows it.
                    totalHeaderHeight = pageHeader.Sum(s => GetCompatibleSectionHeight(s));
                }
                else
                {
                    totalHeaderHeight = 0;
                }

                if (row.Section.PageBreakBefore)
                {
                    forcePageBreak = true;
                }

                // The enumerator hands out the row's section one page piece at a time. Each Next
                // call sets Current and MorePages.
                var sectionEnumerator = measurePass ? resolver.Measure(row) : resolver.Render(row);
                while (true)
                {
                    // Example: with 400 free and a 40-high details header, 360 is offered. A
                    // pending PageBreakBefore or PageBreakAfter offers 0 instead.
                    sectionEnumerator.Next(forcePageBreak ? 0 : (freeSpaceOnPage - totalHeaderHeight));
                    // if header was too long to fit onto one page, render header for this page
                    if (sectionEnumerator.Current != null && pageHeader != null)
                    {
                        Write(pageHeader, measurePass);
                        pageHeader = null;
                    }
                    Write(sectionEnumerator.Current, measurePass);

                    // firstPage forces the page bookkeeping once, right after the first Next call,
                    // so page 1 is opened even when MorePages is false. After that, the loop ends
                    // for this row as soon as the enumerator has no more pages.
                    if (firstPage)
                    {
                        firstPage = false;
                    }
                    else if (!sectionEnumerator.MorePages)
                    {
                        break;
                    }

                    // if there are more pages to be written to, adjust page bookkeeping variables

                    forcePageBreak = false;
                    // PageNumber counts the pages opened so far, so after a measure pass it equals
                    // the template's page count.
                    PageNumber++;
                    int pageFooterHeight = 0;
                    // The field holds the template's footer sections, while the local holds the
                    // rendered footer of the page that is now finished.
                    if (this.pageFooter.Length != 0)
                    {
                        if (pageFooter != null)
                        {
                            // write footer of the previous page
                            WritePageFooter(pageFooter, measurePass);
                        }

                        // Measuring page footer here also evaluates all functions
                        // so that expressions like {Page} in page footer would work
                        if (measurePass)
                        {
                            pageFooter = Measure(this.pageFooter, row);
                        }
                        else
                        {
                            pageFooter = Render(this.pageFooter, row);
                        }
                        pageFooterHeight = pageFooter.Sum(s => GetCompatibleSectionHeight(s));
                    }

                    // calculate remaining free space on the page to fit rows in
                    freeSpaceOnPage = usableHeight - pageFooterHeight;
                    // Only the write pass tells writers to open a new page. The measure pass only
                    // tracks space.
                    if (!measurePass)
                    {
                        StartNewPage();
                    }

                    // GetPageHeader yields the fixed page headers plus any pushed details headers.
                    // If the header is suppressed here, continue goes straight back to Next with
                    // the fresh page and prints no header.
                    if (GetPageHeader().Any())
                    {
                        // do not print the page header while the report starts
                        // with a top-level details section
                        if (showHeaderOnFirstPage && row.Section.Type == SectionType.Details && row.Section.Level == 0)
                        {
                            // skip
                            continue;
                        }
                        else
                        {
                            // From the first page that receives a header onward, every later page
                            // gets one.
                            showHeaderOnFirstPage = false;
                        }

                        Section[] renderedHeader;
                        if (measurePass)
                        {
                            // Page headers are measured or rendered anew on each page against the
                            // current row, so their contents follow the data being placed on that
                            // page.
                            renderedHeader = Measure(GetPageHeader(), row);
                        }
                        else
                        {
                            renderedHeader = Render(GetPageHeader(), row);
                        }
                        Write(renderedHeader, measurePass);
                    }
                }

                // The break takes effect when the next row's first Next call is offered 0.
                if (row.Section.PageBreakAfter)
                {
                    forcePageBreak = true;
                }
            }
            // The last page's footer has not been written yet, because no later page opened to
            // write it.
            if (pageFooter != null)
            {
                WritePageFooter(pageFooter, measurePass);
            }
        }

        private IEnumerable<Section> GetPageHeader()
        {
            // Flattens the stack in order: the fixed headers first, then the details headers in
            // the order they were pushed.
            return pageHeader.SelectMany(s => s);
        }

        private Section[] Render(IEnumerable<Section> sections, OutputChunk currentChunk)
        {
            return GeneratePageHeaderOutput(sections, currentChunk).Select(chunk => this.resolver.Render(chunk).First()).ToArray();
        }

        /// <summary>
        /// Builds one chunk per section. A section that shares the current chunk's query gets the
        /// chunk's own rows, and a section over any other query gets all that query's rows from the
        /// chunk's data tree. Example: on a row of query A, a header over A sees only the chunk's
        /// rows, while a header over B sees every B row in the tree.
        /// </summary>
        private IEnumerable<OutputChunk> GeneratePageHeaderOutput(IEnumerable<Section> sections, OutputChunk chunk)
        {
            string currentDataSource = chunk.Section.Query;
            var dataByDataSource = new Cache<string, DataRecord[]>(dataSource =>
            {
                if (dataSource == currentDataSource)
                {
                    return chunk.Data;
                }
                return chunk.DataTree.GetAllRows(dataSource).ToArray();
            });
            return sections.Select(s => new OutputChunk(s, dataByDataSource[s.Query], chunk.DataTree));
        }

        /// <summary>
        /// Skipping the leftover space puts the footer at the bottom of the page. Example: usable
        /// height 1000 and footer 50 leave 950 free. After 700 of content, 250 is skipped, so the
        /// footer fills 950 to 1000.
        /// </summary>
        private void WritePageFooter(IEnumerable<Section> sections, bool measurePass)
        {
            // adjusts remaining height on page as necessary (writing)
            foreach (var writer in writers)
            {
                if (measurePass)
                {
                    writer.MeasureSkip(freeSpaceOnPage);
                }
                else
                {
                    writer.WriteSkip(freeSpaceOnPage);
                }
            }
            Write(sections, measurePass);
        }

        private void Write(IEnumerable<Section> sections, bool measurePass)
        {
            foreach (var section in sections)
            {
                Write(section, measurePass);
            }
        }

        private void Write(Section section, bool measurePass)
        {
            // Null pieces and zero-height sections, such as the one made up for an empty report,
            // reach no writer and use no space.
            if (section == null || section.Height == 0)
            {
                return;
            }

            foreach (var writer in writers)
            {
                if (measurePass)
                {
                    writer.MeasureSection(section);
                }
                else
                {
                    writer.WriteSection(section);
                }
            }
            freeSpaceOnPage -= GetCompatibleSectionHeight(section);
        }

        /// <summary>
        /// Unless the SectionLines compatibility flag is set, line thicknesses do not count toward
        /// the space a section takes up. Example: height 30 with a top line of 2 and a bottom line
        /// of 1 counts as 27. Writers still receive the section unchanged.
        /// </summary>
        private int GetCompatibleSectionHeight(Section section)
        {
            int h = section.Height;
            if ((compatibility & CompatibilityFlags.SectionLines) == 0)
            {
                if (section.TopLine)
                {
                    h -= section.TopLineThickness;
                }
                if (section.BottomLine)
                {
                    h -= section.BottomLineThickness;
                }
            }
            return h;
        }

        private void StartNewPage()
        {
            foreach (var writer in writers)
            {
                writer.StartNewPage();
            }
        }

        /// <summary>
        /// Splits the template's sections into fixed page headers, page footers and the section
        /// tree built from everything else, keeping template order within each group. The header
        /// stack starts with the fixed headers as its only entry.
        /// </summary>
        private void BuildSectionTree()
        {
            ReportTemplate template = this.ReportTemplate;
            List<Section> fixedHeaders = new List<Section>();
            List<Section> fixedFooters = new List<Section>();
            SectionTree.Builder builder = new SectionTree.Builder(template);
            foreach (var section in template.Sections)
            {
                switch (section.Type)
                {
                    // separate page headers and footers
                    case SectionType.PageHeader:
                        fixedHeaders.Add(section);
                        break;
                    case SectionType.PageFooter:
                        fixedFooters.Add(section);
                        break;

                    default:
                        builder.Add(section);
                        break;
                }
            }

            this.pageHeader = new List<Section[]>();
            pageHeader.Add(fixedHeaders.ToArray());
            this.pageFooter = fixedFooters.ToArray();
            this.rootSectionTree = builder.Root;
        }

        /// <summary>
        /// Yields every chunk of the report, in order.
        /// </summary>
        private IEnumerable<OutputChunk> UnwindTree(SectionTree sectionTree, DataTree dataTree)
        {
            bool hasOutput = false;
            foreach (var unwind in UnwindGroup(sectionTree, dataTree))
            {
                yield return unwind;
                hasOutput = true;
            }
            if (!hasOutput)
            {
                // if the root data tree is empty, fabricate a single data row for headers and footers 
                var emptySection = new Section { Height = 0, Type = SectionType.Details, Level = 0 };
                // When the data produces no chunks, one zero-height top-level details row with an
                // empty record is made up. This lets RenderAndWrite still open a page and print
                // page headers and footers.
                var emptyRow = new EmptyRecord();
                yield return new OutputChunk(emptySection, new DataRecord[] { emptyRow }, dataTree);
            }
        }

        /// <summary>
        /// Walks a subtree's children in template order. A SectionList leaf yields its chunks from
        /// the current data group, and a subtree child recurses once for each matching data group.
        /// pageHeaderPushed belongs to this call, so each level pops only the details header it
        /// pushed itself, and the pageHeader field works as a stack.
        /// </summary>
        private IEnumerable<OutputChunk> UnwindGroup(SectionTree sectionTree, DataTree dataTree)
        {
            bool pageHeaderPushed = false;
            foreach (var c in sectionTree.Children)
            {
                if (c is SectionList)
                {
                    // reached section leaf
                    this.PopHeader(ref pageHeaderPushed);
                    var sections = (SectionList)c;
                    var dataSource = sections[0].Query;
                    var header = sections.Header;
                    foreach (var unwind in GenerateOutput(sections, dataTree, dataSource))
                    {
                        if (header != null)
                        {
                            // A foreach iteration variable is read-only, so the struct is copied
                            // before Header is set on it.
                            var tmp = unwind;
                            tmp.Header = header;
                            yield return tmp;
                        }
                        else
                        {
                            yield return unwind;
                        }
                        // This runs only when the consumer asks for the next chunk, so it runs
                        // after this chunk has been handled. Header is set to null here, so only
                        // the first chunk carries Header, and the header then joins the page
                        // headers of later pages while this leaf continues.
                        this.PushHeader(ref header, ref pageHeaderPushed);
                    }
                }
                else
                {
                    // enumerate groups
                    var child = (SectionTree)c;
                    // Number of data group levels to descend. Example: data tree level 0 and child
                    // level 2 give depth 2, so the child is unwound once for each grandchild group
                    // in order.
                    int depth = child.Level - dataTree.Level;
                    foreach (var grow in EnumerateGroups(dataTree, depth))
                    {
                        foreach (var unwind in UnwindGroup(child, grow))
                        {
                            yield return unwind;
                        }
                    }
                    // A details header pushed by an earlier leaf at this level is still repeated
                    // while the nested groups are unwound, and is dropped here.
                    this.PopHeader(ref pageHeaderPushed);
                }
            }

            this.PopHeader(ref pageHeaderPushed);
        }

        private void PushHeader(ref Section[] header, ref bool pushed)
        {
            if (header != null)
            {
                this.pageHeader.Add(header.ToArray());
                pushed = true;
                header = null;
            }
        }

        private void PopHeader(ref bool pushed)
        {
            if (!pushed)
            {
                return;
            }
            this.pageHeader.RemoveAt(this.pageHeader.Count - 1);
            pushed = false;
        }

        private IEnumerable<DataTree> EnumerateGroups(DataTree dataTree, int depth)
        {
            // At depth 0 the group itself is the target. Otherwise the groups below it are
            // searched depth-first, in order.
            if (depth == 0)
            {
                yield return dataTree;
            }
            else
            {
                foreach (var subgroup in dataTree.Groups)
                {
                    foreach (var target in EnumerateGroups(subgroup, depth - 1))
                    {
                        yield return target;
                    }
                }
            }
        }

        private IEnumerable<OutputChunk> GenerateOutput(List<Section> sections, DataTree dataTree, string dataSource)
        {
            // Data sections produce one chunk per record. Other sections produce one chunk per
            // batch of records, with every section of the leaf repeated for each record or batch.
            if (sections.Count == 0)
            {
                yield break;
            }
            else if (sections[0].Type == SectionType.Data)
            {
                int alternationIndex = 0;
                foreach (var dataRow in dataTree.GetAllRows(dataSource))
                {
                    foreach (var section in sections)
                    {
                        yield return new OutputChunk(section, new[] { dataRow }, dataTree, alternationIndex);
                    }
                    // The index alternates per record, not per section: records 0, 1 and 2 get 0,
                    // 1 and 0.
                    alternationIndex = (alternationIndex + 1) % 2;
                }
            }
            else
            {
                foreach (var dataRows in GroupByMultiRingCapacity(sections, dataTree.GetAllRows(dataSource)))
                {
                    if (dataRows.Length == 0)
                    {
                        // An empty batch means there are no rows at all, so the leaf produces
                        // nothing.
                        break;
                    }
                    foreach (var section in sections)
                    {
                        yield return new OutputChunk(section, dataRows, dataTree);
                    }
                }
            }
        }

        private IEnumerable<DataRecord[]> GroupByMultiRingCapacity(List<Section> sections, IEnumerable<DataRecord> data)
        {
            // The batch size is the smallest RingCount among the sections' non-simple tables.
            // Example: ring counts 4 and 3 give 3. With no such table, all records come back as a
            // single array, which can be empty.
            int multiRingCount = int.MaxValue;
            foreach (var section in sections)
            {
                var table = section.Table;
                if (table == null || table.Type == TableType.Simple)
                {
                    continue;
                }
                multiRingCount = Math.Min(multiRingCount, table.RingCount);
            }
            if (multiRingCount == int.MaxValue)
            {
                yield return data.ToArray();
            }
            else
            {
                foreach (var group in data.Split(multiRingCount))
                {
                    yield return group;
                }
            }
        }
    }
}
