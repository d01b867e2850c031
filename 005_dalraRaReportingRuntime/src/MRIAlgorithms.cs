using System;

namespace dalraRa.ReportingRuntime
{
   /// <summary>
   /// Contains static methods for calculating different indexes and analysis results
   /// </summary>
   public abstract class MRIAlgorithms
   {
      /// <summary>
      /// Calculates weghted sum od indexes by profile
      /// </summary>
      /// <param name="ch"></param>
      /// <param name="profile"></param>
      /// <returns></returns>
      public static double SumIndexesByProfile(IMRICharacteristic ch, TapSegmentCollection profile)
      {
         // Weighted sum of survey indexes. Example: two segments with TargetPercent 60 and 40 and
         // indexes 120 and 80 give 120*0.6 + 80*0.4 = 104.
         double result = 0.0;
         for(int i = 0;i < profile.Count; i++)
         {
            TapSegment seg = profile[i];
            // TargetPercent is 0 until Calculate has run on the segment, so an uncalculated
            // profile sums to 0; a null or unknown ClusterID throws from GetIndex.
            result += ch.GetIndex(seg.ClusterID)*(seg.TargetPercent/100.0);
         }
         return result;
      }


      /// <summary>
      /// Calculate indices for all MRI characteristics
      /// </summary>
      /// <param name="segments">profile of IMRIGroup implementation class</param>
      /// <param name="mriGroup">IMRIGroup implementation class</param>
      /// <returns>Array of double values</returns>
      public static double[] CalculateIndices(TapSegmentCollection segments, IMRIGroup mriGroup)
      {
         // The result is parallel to the group's characteristics: entry i belongs to mriGroup[i].
         double[] radIndexes = new double[mriGroup.Length];

         for(int i=0; i < mriGroup.Length; i++)
         {
            IMRICharacteristic ch = mriGroup[i];
            radIndexes[i] = SumIndexesByProfile(ch, segments);
         }
         return radIndexes;
      }

      
   }
}
