/*
 * Base class for part definitions. It holds the part name, a SavePart hook for subclasses to
 * override, and a Dispose path that calls the overridable ReleaseResource.
 */
using System;
using HalconDotNet;
namespace iCamera
{
    /// <summary>
    /// 工件类,派生在这个类下
    /// </summary>
    public class PartBase : IDisposable
    {
        /// <summary>
        /// Root folder with one subfolder per part; the variant without the trailing slash is used
        /// for listing.
        /// </summary>
        internal const string PartRootPath = "D:/PcbParts/";
        internal const string PartRootPathWithoutLast = "D:/PcbParts";
        [System.Xml.Serialization.XmlElement]
        public string Name;
        public PartBase()
        {
            Name = "null";
        }
        //序列化保存工件
        public virtual bool SavePart()
        {
            return true;
        }
        protected virtual void ReleaseResource()
        {

        }
        /// <summary>
        /// Frees resources through ReleaseResource; when disposing is true it also suppresses
        /// finalization.
        /// </summary>
        protected void dispose(bool disposing)
        {
            ReleaseResource();
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }
        public void Dispose()
        {
            this.dispose(true);
        }
    }
}
