using System;

namespace ZentaRa.Model
{
	public class Range
	{
		private int max;
		private int min;
		
		public Range ()
		{}
		
		public Range(int min, int max)
		{
			this.min=min;
			this.max=max;
		}

		public int Max {
			get {
				return max;
			}
			set {
				max = value;
			}
		}
		
		public int Min {
			get {
				return min;
			}
			set {
				min = value;
			}
		}
		
		public bool isInRange (int num)
		{
			return (min<=num && num<=max);
			
		}
		
		public Range shallowCopy ()
		{
			Range card = (Range) MemberwiseClone ();
		
			return card;
		}
		
		public override string ToString ()
		{
			return "["+min+","+max+"]";
		}
		
		public void limitRange (int min, int max)	
		{
			// Each bound only narrows, and only if it stays inside the current range; e.g. [2,8]
			// limited by (10,12) is left unchanged.
			if (min>this.min && min<=this.max)
				this.min=min;
			if (max<this.max && max >=this.min)
				this.max=max;
		}
		
		public void limitRange (Range range)
		{
			limitRange(range.min, range.max);	
		}
		
		//limit range but in case resulting range is incongruent it forces max to be the same as min
		public void limitRangeForceMin (Range range)
		{
			limitRange(range.min, range.max);	
			
			// Reachable if the range was already inverted before limiting.
			if (min>max)
				max=min; //force same, it has only one option
				
			
		}
		
		//make sure min and max are in the range 0-maxAvoid and min smaller or equals than max
		public void avoidIncongruence(int maxAvoid)
		{
			// Order matters: a negative max falls back to the already clamped min, and a min above
			// maxAvoid resets to 0 before the final max fix.
			if (min<0)
				min=0;
			if (max<0)
				max=min;
			if (max> maxAvoid)
				max= maxAvoid;
			if (min> maxAvoid)
				min=0;
			if (max<min)
				max=min;
		}
		
		
		/// <summary>
		/// Reports the same conditions avoidIncongruence repairs, without changing the range.
		/// </summary>
		public bool checkIncongruence(int maxAvoid)
		{
			bool result;
			result=false;
			if (min<0)
				result=true;
			if (max<0)
				result=true;
			if (max> maxAvoid)
				result= true;
			if (min> maxAvoid)
				result=true;
			if (max<min)
				result=true;
			return result;
		}
		
		public override bool Equals (object obj)
		{
			if (obj == null) return false;
			Range card = obj as Range;
			if (card == null) return false;
			return card.max==max && card.min==min;
		}
		
		public override int GetHashCode ()
		{
			// Equal ranges hash equally; different ranges may collide.
			return this.min-2+this.max*13;
		}
		
	}
}
