using System.Windows.Media.TextFormatting;
using dalraRa.ReportingCoreBase;
using TextRun = dalraRa.ReportingCoreBase.TextRun;

namespace dalraRa.ReportingCore
{
    partial class WriterToPdf2
    {
        private partial class TextObjectSource
        {
            #region TextSource Members
            /// <summary>
            /// The run at a source position: the rest of a text run's characters, an embedded image,
            /// the end of a line for a break, or the end of the paragraph past the last inline.
            /// Other inlines take their one position as hidden text.
            /// </summary>
            public override System.Windows.Media.TextFormatting.TextRun GetTextRun(int textSourceCharacterIndex)
            {
                if (textSourceCharacterIndex >= Length || indexedInlines.Count == 0)
                    return new TextEndOfParagraph(1);

                // The formatter asks for positions mostly in order, so the search goes on from the
                // inline found last.
                if (current >= indexedInlines.Count || indexedInlines[current].Index > textSourceCharacterIndex)
                    current = 0;
                while (current + 1 < indexedInlines.Count && indexedInlines[current + 1].Index <= textSourceCharacterIndex)
                    current++;

                IndexedInline indexed = indexedInlines[current];
                TextInline inline = indexed.Inline;
                if (inline is TextRun)
                {
                    string text = ((TextRun)inline).Text ?? "";
                    int offset = textSourceCharacterIndex - indexed.Index;
                    return new Characters(textSourceCharacterIndex, text, offset, text.Length - offset, indexed.Properties);
                }
                if (inline is Br)
                    return new TextEndOfLine(1);

                var container = inline as InlineContainer;
                if (container != null && container.Content is ImageObject)
                {
                    var image = (ImageObject)container.Content;
                    double width = Twips.ToPx(image.Width);
                    double height = Twips.ToPx(image.Height);
                    // The image stands on the baseline.
                    return new EmbeddedImage(textSourceCharacterIndex, image.Source, width, height, height, indexed.Properties);
                }
                return new TextHidden(1);
            }
            #endregion TextSource Members
        }
    }
}
