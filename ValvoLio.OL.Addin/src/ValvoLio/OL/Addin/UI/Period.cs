using System;
using ValvoLio.OL.Addin.Localization;

namespace ValvoLio.OL.Addin.UI
{
    /// <summary>
    /// An item of the date period boxes: messages sent within the period up to now.
    /// </summary>
    public class Period
    {
        public enum PeriodType
        {
            None,
            Today,
            OneDay,
            TwoDays,
            ThreeDays,
            OneWeek,
            OneMonth,
            ThreeMonth,
            SixMonth,
            OneYear
        }

        private PeriodType _Type;

        internal Period(PeriodType type)
        {
            _Type = type;
        }

        public PeriodType Type
        {
            get { return _Type; }
        }

        /// <summary>
        /// The local time the period starts at, counted back from now; Today starts at midnight.
        /// DateTime.MinValue for no period.
        /// </summary>
        public DateTime SentAfter
        {
            get
            {
                DateTime now = DateTime.Now;
                switch (_Type)
                {
                    case PeriodType.Today: return now.Date;
                    case PeriodType.OneDay: return now.AddDays(-1);
                    case PeriodType.TwoDays: return now.AddDays(-2);
                    case PeriodType.ThreeDays: return now.AddDays(-3);
                    case PeriodType.OneWeek: return now.AddDays(-7);
                    case PeriodType.OneMonth: return now.AddMonths(-1);
                    case PeriodType.ThreeMonth: return now.AddMonths(-3);
                    case PeriodType.SixMonth: return now.AddMonths(-6);
                    case PeriodType.OneYear: return now.AddYears(-1);
                    default: return DateTime.MinValue;
                }
            }
        }

        public override string ToString()
        {
            return Localized.Period(_Type);
        }
    }
}
