/*
 * Declares an exception type whose only constructor takes no arguments and passes no message.
 */
using System;

namespace Model
{
    public class AnalysisFrameFailException : Exception
    {
        public AnalysisFrameFailException()
        {}
    }
}
