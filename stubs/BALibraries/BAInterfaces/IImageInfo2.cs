// Stand-in for the product's native report-framework type library (stubs/BALibraries, see README).
using ESRI.ArcGIS.esriSystem;

namespace BAInterfaces
{
	public interface IImageInfo2 : IImageInfo
	{
		/// <summary>The picture object of the template that shows the image.</summary>
		string ImageObjectName { get; set; }
		/// <summary>The bytes of an image kept in the template rather than in a file; null for a file.</summary>
		IStream BitmapStream { get; }
	}
}
