namespace dalraRa.ReportTemplates
{
    using System.Xml;

    /// <summary>
    /// Базовый класс для считывателей XML-файла с описанием шаблона отчета.
    /// </summary>
    public class BaseReader
    {
        /// <summary>
        /// XML-читатель.
        /// </summary>
        protected XmlReader reader;

        /// <summary>
        /// Перемещает читатель XML к следующему узлу на той же глубине.
        /// </summary>
        /// <returns>
        /// Если читатель перемещен, возвращается значение true.
        /// Если перемещения не было (например, мы достигли конца XML-файла), возвращается значение false.
        /// </returns>
        protected bool ReadToSibling()
        {
            // An attribute node reports one level deeper than its owning element, so the depth is
            // lowered to find the element's siblings.
            int parentDepth = this.reader.Depth;

            if (this.reader.NodeType == XmlNodeType.Attribute)
            {
                parentDepth--;
            }

            while (this.reader.Read())
            {
                switch (this.reader.NodeType)
                {
                    case XmlNodeType.Element:
                    case XmlNodeType.Text:
                        // Text nodes count as siblings too, so mixed content stops here as well as
                        // elements.
                        if (this.reader.Depth == parentDepth)
                        {
                            return true;
                        }

                        break;

                    case XmlNodeType.EndElement:
                        // Reaching an end tag above the start depth means the parent closed with
                        // no further sibling.
                        if (this.reader.Depth < parentDepth)
                        {
                            return false;
                        }

                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Перемещает читатель XML к первому потомку узла, текущего в данный момент.
        /// </summary>
        /// <returns>
        /// Если читатель перемещен, возвращается значение true.
        /// Если перемещения не было (например, мы достигли конца XML-файла), возвращается значение false.
        /// </returns>
        protected bool ReadToDescendant()
        {
            if (this.reader.NodeType == XmlNodeType.Attribute)
            {
                this.reader.MoveToElement();
            }

            // An empty element such as <a/> has no children and no end tag, so reading on would
            // leave its subtree.
            if (this.reader.NodeType != XmlNodeType.Element || this.reader.IsEmptyElement)
            {
                return false;
            }

            int parentDepth = this.reader.Depth;
            // Reading stops once depth returns to the parent's level, which keeps the search
            // inside the current element.
            while (this.reader.Read() && this.reader.Depth > parentDepth)
            {
                XmlNodeType nodeType = this.reader.NodeType;

                if (nodeType == XmlNodeType.Element || nodeType == XmlNodeType.Text)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
