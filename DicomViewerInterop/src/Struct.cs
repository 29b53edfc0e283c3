/*
 * Plain data holders for a DICOM viewer interop layer: every class has only public fields and at
 * most a constructor, with no methods tying them together. Constructors set defaults and pre-size
 * arrays so callers can fill fields directly. The 3D ROI types nest, and each level builds the
 * next when constructed, so a new SISStatusROI3DSelected already has a usable
 * property.thresholdCubeProperty chain.
 */
using System;

namespace DicomViewerInterop
{
    //
    // DicomViewer related Structures
    //

    public class RgbColor
    {
        public byte Red;
        public byte Green;
        public byte Blue;
    }

    public class SISLookupTable
    {
        public SISLookupTable()
        {
            // The array has 256 slots, but each element starts null, so every RgbColor has to be
            // assigned before its channels are read.
            table = new RgbColor[256];
        }

        public RgbColor[] table;
    }

    public class SISImageIndex
    {
        public int windowHandle;
        public int index;
        public int maxNumber; 
    }    

    public class SISStatusWWWL
    {
        public double width;
        public double level;
        public int type; // 0: Old DICOM, 1: New DICOM, 2: Modality LUT, 3: VOI LUT
        public double min;
        public double max;
        public int pixelUnit; // 0: HU, 1: OD
    }

    public class SISColor
    {
        public byte Red;
        public byte Green;
        public byte Blue;
    }

    public class SISCaptureView
    {
        /// <summary>
        /// Width, height and count start at zero and pixel stays null; nothing here allocates pixel
        /// or keeps count in step with width times height.
        /// </summary>
        public SISCaptureView()
        {
            width = 0;
            height = 0; 
            count = 0;
            pixel = null;
        }

        public SISColor[] pixel;
        public int width;
        public int height;
        public int count;
    }

    //
    // MPR 관련 Structures
    //

    public class SIS3DROIThresholdCubeProperty
    {
        public SIS3DROIThresholdCubeProperty()
        {
            // Both arrays get exactly two elements, so code writing index 2 or higher throws
            // IndexOutOfRangeException.
            thresholdWindow = new Double[2];
            thresholdLimit = new Double[2];
        }

        public int thresholdType;
        public Double[] thresholdWindow;
        public Double[] thresholdLimit;
        public Double percentThreshold;
    }


    public class SIS3DROIProperty
    {
        public SIS3DROIProperty()
        {
            // Building the nested object here means property.thresholdCubeProperty never starts
            // out null.
            thresholdCubeProperty = new SIS3DROIThresholdCubeProperty();
        }

        public SIS3DROIThresholdCubeProperty thresholdCubeProperty;
    }

    public class SISStatusROI3DSelected
    {
        public SISStatusROI3DSelected()
        {
            property = new SIS3DROIProperty();
        }

        public int Count;
        public int ID;
        /// <summary>
        /// Declared as System.Enum, so any enum value can be stored (boxed), and readers must cast
        /// it back to a concrete enum type.
        /// </summary>
        public Enum Type;
        public SIS3DROIProperty property;                
    }

    public class SISExportSeriesProgess
    {
        public SISExportSeriesProgess()
        {
            // Sets finished to false, the same value a bool field would get anyway.
            finished = false;
        }
        public int progess;
        public bool finished;
        public int errorCode;
    }

    public class SegmentResult
    {
        public SegmentResult()
        {
            // Name and tags start as empty strings rather than null, and both threshold arrays
            // have two elements.
            name = String.Empty;
            thresholdWindow = new Double[2];
            thresholdLimit = new Double[2];
            // The colors are four-element sbyte arrays, so each channel can only hold -128 to 127.
            contourColor = new sbyte[4];
            maskColor = new sbyte[4];
            tags = String.Empty;
        }

        public int id;
        public String name;
        public Double max;
        public Double min;
        public Double mean;
        public Double volume;
        public Double stddev;
        public Double peak;
        public Double tlg;
        public double[] thresholdWindow;
        public double[] thresholdLimit;
        public Double percentThreshold;
        public int thresholdType;
        public SIE3DROIType type;
        public int viewType;
        public int fromNrrd;
        public VOICutterType voiCutterType;

        public sbyte[] maskColor;
        public sbyte[] contourColor;

        public String tags;
    }

    public class SISEventSegmentList
    {
        public int segmentID;
        public EActionSegment action;
    }

    public class SISROIInfoConfig
    {
        public SISROIInfoConfig()
        {
            // Statistics default to three digits of precision, and each of the eleven display
            // flags starts true, so every statistic shows until a caller turns it off.
            precision = 3;
            IsShowMean = true;
            IsShowMin = true;
            IsShowMax = true;
            IsShowStdDev = true;
            IsShowArea = true;
            IsShowPeak = true;
            IsShowMtv = true;
            IsShowRadius = true;
            IsShowWidth = true;
            IsShowHeight = true;
            IsShowTlg = true;
        }

        public int precision;
        public bool IsShowMean;
        public bool IsShowMin;
        public bool IsShowMax;
        public bool IsShowStdDev;
        public bool IsShowArea;
        public bool IsShowMtv;
        public bool IsShowRadius;
        public bool IsShowWidth;
        public bool IsShowHeight;
        public bool IsShowPeak;
        public bool IsShowTlg;
    }

    public class SISExportCPRSeriesProgess
    {
        public SISExportCPRSeriesProgess()
        {
            finished = false;
        }

        /// <summary>
        /// Nothing here links progess to total; the class just carries both counters.
        /// </summary>
        public int progess;
        public int total;
        public bool finished;
        public int errorCode;
    }

    //
    // 다른 Application에서 사용하기 위한 구조체
    //  
    public class MEDThumbnailData
    {
        /// <summary>
        /// pixelCount sets only the length of the zero-filled pixel array; width and height still
        /// start at zero, and a negative count makes the allocation throw OverflowException.
        /// </summary>
        public MEDThumbnailData(int pixelCount)
        {
            result = false;
            simplePrePixel = 1;
            width = 0;
            height = 0;
            pixel = new Byte[pixelCount];
        }

        public Boolean result;
        public int simplePrePixel;
        public Byte[] pixel;
        public int width;
        public int height;
    }
}
