/*
 * Int-backed enumerations with explicit values for caption date and time stamps, caption position,
 * layout mode and recording format; the zero value of each stamp and recording enum means none.
 */
namespace BraraVia
{
    public enum CaptionDateStampFormat : int
    {
        NODATESTAMP = 0,
        MMDDYY = 1,
        DDMMYY = 2,
        YY_MM_DD = 3,
        MM_DD_YY = 4,
        DDdMMdYY = 5
    }

    /// <summary>
    /// Positions run row by row, three per row, from 0 at top left to 8 at bottom right, so value /
    /// 3 gives the row and value % 3 the column; for example 5 is row 1, column 2.
    /// </summary>
    public enum CaptionPosition : int
    {
        TOP_LEFT = 0,
        TOP_MIDDLE = 1,
        TOP_RIGHT = 2,
        CENTER_LEFT = 3,
        _CENTER_MIDDLE = 4,
        CENTER_RIGHT = 5,
        BOTTOM_LEFT = 6,
        BOTTOM_MIDDLE = 7,
        BOTTOM_RIGHT = 8
    }

    public enum CaptionTimeStampFormat : int
    {
        NOTIMESTAMP = 0,
        HHMMSS24 = 1,
        HHMMSSAMPM = 2,
        HHMM24 = 3,
        HHMMAMPM = 4
    }

    internal enum LayOutMode : int
    {
        SingleImage = 0,
        MultiImage = 1
    }

    public enum RecordingFormat : int
    {
        NONE = 0,
        MP4 = 1
    }
}
