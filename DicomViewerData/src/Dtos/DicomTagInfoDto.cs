/*
 * Represents a DICOM tag by group and element, its code and value.
 */
namespace DicomViewer.Data.Dtos
{
    public class DicomTagInfoDto
    {
        public string Value { get; set; }
        public ushort Group { get; set; }
        public ushort Element { get; set; }
        public string Code { get; set; }
    }
}
