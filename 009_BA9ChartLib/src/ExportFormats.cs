/*
 * Image formats for both export methods; with no explicit values they are 0, 1 and 2.
 */
namespace BA9ChartLib
{
    public enum ExportFormats
    {
        ToBMP,
        ToJPG,
        ToGIF
    }
}
