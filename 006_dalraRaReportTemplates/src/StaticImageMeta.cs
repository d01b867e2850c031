/*
 * Holds an image's pixel size as two registered meta properties, Width and Height, read and
 * written through GetValue and SetValue.
 */
using System;

namespace dalraRa.ReportTemplates
{
    /// <summary>
    /// An image file of the template, named by its file name, with its size in pixels.
    /// </summary>
    [XmlElement("StaticImage")]
    public class StaticImageMeta : MetaElement
    {
        public static readonly MetaProperty WidthProperty;
        public static readonly MetaProperty HeightProperty;

        static StaticImageMeta()
        {
            Type type = typeof(StaticImageMeta);
            // Both are ints that default to 0 and have CanReferenceParameter set to false, so a
            // new element reports 0 by 0 until they are set.
            WidthProperty = MetaProperty.Register("Width", type, typeof(int), new MetaProperty.Metadata(0) { CanReferenceParameter = false });
            HeightProperty = MetaProperty.Register("Height", type, typeof(int), new MetaProperty.Metadata(0) { CanReferenceParameter = false });
        }

        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }
    }
}
