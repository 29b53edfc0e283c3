/*
 * Always returns a new UTF-8 loader. The character set argument, with null turned into empty, has
 * no effect on which loader is returned.
 */
namespace DicomViewer.Logic.Dicom
{
    public class DicomLoaderFactory
    {
        public static DicomInfoLoader CreateDicomLoader(string specificCharacterSet)
        {
            if (string.IsNullOrEmpty(specificCharacterSet))
            {
                specificCharacterSet = "";
            }
			return new DicomInfoLoader_UTF8();
        }
    }
}
