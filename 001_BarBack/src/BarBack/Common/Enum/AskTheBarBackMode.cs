/*
 * Names three modes, Basic, Advanced and Flow, with values 0, 1 and 2.
 */
using System;

namespace BarBack.Common.Enum
{
    public enum AskTheBarBackMode
    {
        Basic,
        Advanced,
        Flow
    }
}
