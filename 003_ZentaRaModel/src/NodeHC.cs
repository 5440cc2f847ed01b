/*
 * Holds one card's rank index and its links to the neighbouring higher (previous) and lower (next)
 * nodes in a HandHC suit list.
 */
namespace ZentaRa.Model
{
	public class NodeHC
	{
		private int _value;

		private NodeHC pointNextHC;

		private NodeHC previousHC;

		public NodeHC(int value)
		{
			_value = value;
		}

		public NodeHC(int value, NodeHC previous, NodeHC next)
		{
			_value = value;
			previousHC = previous;
			pointNextHC = next;
		}

		/// <summary>
		/// Set only by the constructors; HandHC reshapes its lists through the two links alone.
		/// </summary>
		public int Value
		{
			get
			{
				return _value;
			}
		}

		public NodeHC PointNext
		{
			get
			{
				return pointNextHC;
			}
			set
			{
				pointNextHC = value;
			}
		}

        public NodeHC PointPrevious
		{
			get
			{
				return previousHC;
			}
			set
			{
				previousHC = value;
			}
		}
	}
}
