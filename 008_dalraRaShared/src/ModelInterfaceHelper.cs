/*
 * Holds string codes and enumerations for summary, value and calculation types, distance
 * calculation and summarization options; several enum members are aliases that share one value.
 */
using System;

namespace dalraRa.Shared
{
    public class BDSVariableSummaryTypes
    {
        public const string Sum = "SUM";
        public const string Average = "AVE";
        public const string Minimum = "MIN";
        public const string Maximum = "MAX";
        public const string Median = "MEDIAN";
        public const string StandardDeviation = "STD_DEV";
        public const string Variance = "VARIANCE";
        public const string Calculation = "CALC";
        public const string Index = "INDEX";
        /// <summary>
        /// Shares the "PCT" text with ValueTypes.Percent.
        /// </summary>
        public const string PCT = "PCT";
        public const string ACSMOE = "ACS_MOE";
    }

    public static class ValueTypes
    {
        public const string Count = "COUNT";
        public const string Percent = "PCT";
        public const string Currency = "CURRENCY";
        public const string Other = "OTHER";
        public const string Text = "TEXT";
    }

    public enum CalcTypeEnum
    {
        None = 0,
        Percentage = 1,
        Index = 2,
        Average = 3,
        Median = 4,
        Script = 5
    }

    public enum DistanceCalcType
    {
        esriDistanceCalcTypeUnknown = -1,
        esriDistanceCalcTypeDriveTime = 0,
        esriDistanceCalcTypeDriveDistance = 1,
        esriDistanceCalcTypeStraightLine = 2,
        /// <summary>
        /// Planar and dctCrowFlies equal StraightLine (2), and dctTravelTime equals DriveTime (0),
        /// so each pair compares equal.
        /// </summary>
        Planar = esriDistanceCalcTypeStraightLine,
        dctCrowFlies = esriDistanceCalcTypeStraightLine,
        dctTravelTime = esriDistanceCalcTypeDriveTime
    }

    public enum SummarizationOptions
    {
        esriBAIndividualFeatures = 0,
        esriBAWholeLayer = 1,
        esriBABoth = 2,
        /// <summary>
        /// None equals IndividualFeatures (0) and Union equals WholeLayer (1).
        /// </summary>
        None = esriBAIndividualFeatures,
        Union = esriBAWholeLayer
    }
}
