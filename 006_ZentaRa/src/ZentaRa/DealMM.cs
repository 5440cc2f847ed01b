/*
 * Holds a deal together with its play status, and turns status strings into DealMMStatus values.
 */
using ZentaRa;
using System;
using ZentaRa.Client;

namespace ZentaRa
{
    public class DealMM
    {
        private Deal _deal;
        private DealMMStatus _status;
        private int _masterPoints;

        public DealMM()
        {

        }

        /// <summary>
        /// These are plain wrappers with no checks: a new DealMM has a null deal and the enum's
        /// default status.
        /// </summary>
        public Deal deal
        {
            get
            {
                return _deal;
            }
            set
            {
                _deal = value;
            }
        }

        public DealMMStatus status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Matches the four names exactly and case-sensitively. "bidding" gives
        /// DealMMStatus.bidding, while "Bidding", null or any other text throws an Exception.
        /// </summary>
        public static DealMMStatus getStatusFromString(string value)
        {
            switch (value)
            {
                case "notPlayed":
                    return DealMMStatus.notPlayed;
                case "bidding":
                    return DealMMStatus.bidding;
                case "cardPlay":
                    return DealMMStatus.cardPlay;
                case "completed":
                    return DealMMStatus.completed;
                default:
                    throw new Exception("The valu was not correct");

            }
        }
    }
}
