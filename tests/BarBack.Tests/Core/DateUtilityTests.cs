/*
 * Checks that the date helpers report half past midnight as just after midnight and half past
 * eleven as close to it.
 */
using BarBack.Utility;
using System;
using Xunit;

namespace BarBack.Tests.Core
{
    public class DateUtilityTests
    {
        [Fact]
        public void TheHoursBesideMidnightPickTheMidnightGreetings()
        {
            Assert.True(DateUtility.IsRightAfterMidnight(new DateTime(2026, 12, 19, 0, 30, 0)));
            // 23:30 is thirty minutes before the following midnight.
            Assert.True(DateUtility.IsCloseToMidnight(new DateTime(2026, 12, 19, 23, 30, 0)));
        }
    }
}
