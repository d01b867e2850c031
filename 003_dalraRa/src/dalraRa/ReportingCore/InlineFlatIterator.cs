using System;
using System.Collections;
using System.Collections.Generic;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    /// <summary>
    /// Walks a text's inlines with hyperlinks flattened: a hyperlink's own inlines come in its
    /// place, and while they are visited HypelinkUrls holds the addresses of the links around
    /// the current inline, the innermost on top.
    /// </summary>
    class InlineFlatIterator : IEnumerable<TextInline>
    {
        private readonly IList<TextInline> inlines;

        public InlineFlatIterator(IList<TextInline> inlines)
        {
            this.inlines = inlines;
            this.HypelinkUrls = new Stack<string>();
        }

        public Stack<string> HypelinkUrls { get; private set; }

        public IEnumerator<TextInline> GetEnumerator()
        {
            HypelinkUrls.Clear();
            return Walk(inlines).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<TextInline> Walk(IEnumerable<TextInline> list)
        {
            foreach (var inline in list)
            {
                var hyperlink = inline as HyperlinkObject;
                if (hyperlink == null)
                {
                    yield return inline;
                    continue;
                }
                HypelinkUrls.Push(hyperlink.Url);
                foreach (var inner in Walk(hyperlink.Inlines))
                {
                    yield return inner;
                }
                HypelinkUrls.Pop();
            }
        }
    }
}
