/*
 * Holds one segment's target and base counts plus its target volume, and derives percentages, an
 * index and volume figures from them. The constructors store the raw numbers and compute
 * penetration at once. Percents, index, average volume and volume index stay 0 until Calculate is
 * given the totals across all segments. MRIAlgorithms weights characteristic indexes by
 * TargetPercent, so Calculate must run before a profile is summed.
 */
using System;


namespace dalraRa.ReportingRuntime
{
   /// <summary>
   /// Represents tap summary data.
   /// </summary>
   [System.Runtime.InteropServices.ComVisible(false)]
	public class TapSegment : ICloneable
	{
		/// <summary>
		/// Target volume defaults to the target count, which matches the Calculate overload that
		/// uses the target total as the volume total. Penetration is target over base times 100, so
		/// 25 of 200 gives 12.5; it stays 0 if either count is 0.
		/// </summary>
		public TapSegment(string descr, long targetNum, long baseNum)
		{
			m_decr = descr;
			m_targetNum = targetNum;
			m_baseNum = baseNum;
         m_targetVolume = m_targetNum ;
			if(m_targetNum != 0 && m_baseNum != 0)
				m_penetration = ((double)m_targetNum / m_baseNum)*100;
		}

        public TapSegment(string descr, long targetNum, long baseNum, double targetVolume)
        {
            m_decr = descr;
            m_targetNum = targetNum;
            m_baseNum = baseNum;
            m_targetVolume = targetVolume;
            if (m_targetNum != 0 && m_baseNum != 0)
                m_penetration = ((double)m_targetNum / m_baseNum) * 100;
        }

		/// <summary>
		/// Copies the raw counts, volume and cluster ID and recomputes penetration; every other
		/// derived value starts at 0.
		/// </summary>
		public TapSegment(TapSegment row)
		{
			m_decr = row.Description;
			m_targetNum = row.TargetNumber;
			m_baseNum = row.BaseNumber;
			m_clusterID = row.ClusterID;
            m_targetVolume = row.TargetVolume;
			if(m_targetNum != 0 && m_baseNum != 0)
				m_penetration = ((double)m_targetNum / (double)m_baseNum) * 100;
		}

	   //====================== Interface ======================
	   public string ClusterID{get {return m_clusterID;} set {m_clusterID = value;}}
		public string Description {get {return m_decr;}}
		public long TargetNumber {get {return m_targetNum;}}
        public double TargetVolume { get { return m_targetVolume; } }
		public long BaseNumber {get {return m_baseNum;}}
		// calculated
		public double VolumeIndex{get {return m_targetVolIdx;}}
		public double TargetAvgVol{get {return m_targetAvgVol;}}
		public double TargetPercent{get {return m_targetPercent;}}
		public double BasePercent{get {return m_basePercent;}}
		public double Penetration{get {return m_penetration;}}
		public double Index{get {return m_index;}}

		//====== Metods ========================================
		public void Calculate(long totalTarget, long totalBase)
		{
            Calculate(totalTarget, totalBase, totalTarget);
		}

        /// <summary>
        /// Example: 25 of 100 targets is 25% and 200 of 1000 base is 20%, so the index is 125. The
        /// index is written only when both percents are nonzero; otherwise it keeps its earlier
        /// value.
        /// </summary>
        public void Calculate(long totalTarget, long totalBase, double totalVolume)
        {
            // calculate target percent
            if (m_targetNum != 0 && totalTarget > 0)
                m_targetPercent = ((double)m_targetNum / (double)totalTarget) * 100; 
            else
                m_targetPercent = 0.0;

            // calculate base precent
            if (m_baseNum != 0 && totalBase > 0)
                m_basePercent = ((double)m_baseNum / (double)totalBase) * 100;
            else
                m_basePercent = 0.0;

            // calculate index
            if (m_targetPercent != 0.0 && m_basePercent != 0.0)
                m_index = (m_targetPercent / m_basePercent) * 100;

            // calculate Target Avg Volume
            if (m_targetNum != 0)
                m_targetAvgVol = ((double)m_targetVolume /((double) m_targetNum));

            // calculate Target Volume Index
            if (m_targetVolume != 0 && totalTarget != 0)
            {
                // Compares this segment's average volume with the overall average: volume 50 over
                // 25 targets is 2 and total 100 over 100 is 1, giving 200.
                double avgVol = totalVolume / totalTarget; // get average volume
                m_targetVolIdx = (m_targetAvgVol / avgVol) * 100;
            }
        }
     
       //====== Override methods ==============================
		public override int GetHashCode()
		{
			return m_decr.GetHashCode();			
		}
		
		/// <summary>
		/// Only the description is compared, so segments with different counts or cluster IDs are
		/// equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || this.GetType() != obj.GetType()) 
			{
				return false;
			}
			TapSegment b = (TapSegment)obj;
			return m_decr == b.Description;
		}
		
		/// <summary>
		/// Sums the counts and volumes of two rows with the same description and keeps a's cluster
		/// ID; only penetration is computed, so the sum needs Calculate again.
		/// </summary>
		public static TapSegment operator +(TapSegment a, TapSegment b)
		{
			if(a.Description != b.Description)
				throw new InvalidOperationException("Different descriptions");

		    TapSegment c =
		        new TapSegment(a.Description, a.TargetNumber + b.TargetNumber, a.BaseNumber + b.BaseNumber,
		            a.TargetVolume + b.TargetVolume);
		    c.ClusterID = a.ClusterID;
		    return c;
		}
		//====== ICloneable ====================================
		public object Clone()
		{
             // The copy constructor leaves average volume and volume index at 0, so on the clone
             // these are set only by calling Calculate.
             TapSegment clone = new TapSegment(this);
             clone.m_basePercent = m_basePercent;
             clone.m_index = m_index;
             clone.m_targetPercent = m_targetPercent;
             clone.ClusterID = ClusterID;
			 return clone;
        }
		//====== Private fields ================================
      string m_clusterID;
		string m_decr;
		long m_targetNum;
		long m_baseNum;
	  double m_targetVolume;
		
		// calculeted
        double m_targetVolIdx;
        double m_targetAvgVol;
		double m_targetPercent;
		double m_basePercent;
		double m_penetration;
		double m_index;
	}
}
