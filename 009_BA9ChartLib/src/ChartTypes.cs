/*
 * Chart kinds for the control's ChartType property, with explicit values 0 to 3.
 */
namespace BA9ChartLib
{
    public enum ChartTypes
    {
        // Fields
        ProfileCoparisonBarChart = 0,
        TrendLinesChart = 1,
        Chart4Quadrant = 2,
        WindRoseChart = 3
    }
}
