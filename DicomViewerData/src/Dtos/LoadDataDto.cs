/*
 * Pairs a path with a SearchOption choosing top-folder-only or recursive search.
 */
using System.IO;
namespace DicomViewer.Data.Dtos
{
    public class LoadDataDto
    {
        public string Path { get; set; }

        public SearchOption SearchOption { get; set; }
    }
}
