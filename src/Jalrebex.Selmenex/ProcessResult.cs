/*
 * Base for commands that record a run's timing, success flag, messages and exception. The expected
 * order is StartProcess, then the command's work setting Success, then EndProcess; StartProcess
 * sets Success to false and EndProcess forces it false whenever Exception is set.
 */
using System;
using System.Collections.Generic;
using Jalrebex.Portable.Shared;
using Jalrebex.Portable.Shared.interfaces;

namespace Jalrebex.Selmenex
{
    public class ProcessResult : IProcessResult
    {
        protected ProcessResult()
        {
            Success = true;
        }

        public int Index { get; set; }

        public string Name { get; set; }

        public string Data { get; set; }

        public string DataType { get; set; }

        public DateTime Start { get; set; }

        public DateTime Complete { get; set; }

        public bool Success { get; set; }

        public bool CanContinue { get; set; }

        public Exception Exception { get; set; }

        public List<string> Messages { get; set; }

        public IProcessResult Result() { return this; }

        public void StartProcess()
        {
            Start = DateTime.Now;
            Messages = new List<string>();
            Success = false;
        }

        public void EndProcess()
        {
            Complete = DateTime.Now;
            if (Exception != null)
            {
                Success = false;
            }
        }

        /// <summary>
        /// Messages is null until StartProcess runs, so calling this first throws.
        /// </summary>
        public void AddMessage(string message)
        {
            Messages.Add(message);
        }

        /// <summary>
        /// Wraps the original as the inner exception; a second call replaces the first, and
        /// StartProcess does not clear it.
        /// </summary>
        public void AddException(Exception ex)
        {
            Exception = new Exception("Process result exception", ex);
        }
    }
}
