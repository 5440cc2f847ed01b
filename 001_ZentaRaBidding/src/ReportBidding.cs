/*
 * Keeps rule path strings in insertion order so idRules can return one by its zero-based position;
 * an index past the end throws ArgumentOutOfRangeException.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZentaRa.Bidding
{
    public class ReportBidding
    {
        public List<string> logBiddingRules;
        public ReportBidding()
        {
            logBiddingRules = new List<string>();
        }

        public void addPath(string path)
        {
            logBiddingRules.Add(path);
        }

        public string idRules(int cardposition)
        {
            return logBiddingRules.ElementAt(cardposition);

        }
    }
}
