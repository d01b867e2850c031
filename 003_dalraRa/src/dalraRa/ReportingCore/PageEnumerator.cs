/*
 * Abstract cursor over the page-sized pieces of one section: Next is given the free page height,
 * and First asks with unlimited space.
 */
using System;
using dalraRa.ReportingCoreBase;

namespace dalraRa.ReportingCore
{
    abstract class PageEnumerator
    {
        public Section Current { get; protected set; }
        public bool MorePages { get; protected set; }

        public Section First()
        {
            Next(Int32.MaxValue);
            return Current;
        }

        public abstract void Next(int freeSpaceOnPage);
    }
}
