// Replacement for FullSerializer (DORTAVIA.FullSerializer): fsResult, the outcome of a (de)serialization, written from the scripts' calls.
using System;
using System.Collections.Generic;

namespace DORTAVIA.FullSerializer
{
    // Success, or failure with messages; results add up with + (failed if either failed, messages joined).
    public struct fsResult
    {
        bool failed;
        List<string> messages;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message) => new fsResult { failed = true, messages = new List<string> { message } };

        public bool Failed => failed;
        public bool Succeeded => !failed;
        public bool HasWarnings => !failed && messages != null && messages.Count > 0;
        public IEnumerable<string> RawMessages => messages ?? new List<string>();
        public string FormattedMessages => string.Join(",\n", RawMessages);

        public static fsResult operator +(fsResult a, fsResult b)
        {
            var all = new List<string>(a.RawMessages);
            all.AddRange(b.RawMessages);
            return new fsResult { failed = a.failed || b.failed, messages = all };
        }

        public fsResult AssertSuccess()
        {
            if (failed) throw new Exception(FormattedMessages);
            return this;
        }

        public fsResult AssertSuccessWithoutWarnings()
        {
            if (failed || HasWarnings) throw new Exception(FormattedMessages);
            return this;
        }
    }
}
