/*
 * Imperial and Metric are 0 and 1, and US is an alias equal to Imperial, so the two compare equal.
 */
using System;

namespace BarBack.Common.Enum
{
    public enum MeasurementUnit
    {
        Imperial,
        Metric,
        US = Imperial
    }
}
