/*
 * Event arguments carrying a snapshot of a process result: the constructor rejects null and lets
 * the CopyProcessResult extension fill this object's properties from the given result.
 */
using System;
using System.Collections.Generic;
using Jalrebex.Selmenex.Extensions;
using Jalrebex.Portable.Shared;

namespace Jalrebex.Selmenex
{
    public class ProcessResultArgs : EventArgs, IProcessResult
    {
        public ProcessResultArgs(IProcessResult result)
        {
            if (result == null) throw new ArgumentNullException("result");
            result.CopyProcessResult(this);
        }

        public int Index { get; set; }

        public string Name { get; set; }

        public string Data { get; set; }

        public string DataType { get; set; }

        public DateTime Start { get; set; }

        public DateTime Complete { get; set; }

        public bool Success { get; set; }

        public Exception Exception { get; set; }

        public List<string> Messages { get; set; }

        /// <summary>
        /// Returns this object, so the arguments themselves serve as the result.
        /// </summary>
        public IProcessResult Result() { return this; }

        public bool CanContinue { get; set; }
    }
}
