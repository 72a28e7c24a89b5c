/*
 * Wraps work that receives its own AsyncOperation, so it can report later through
 * RaiseOperationCompleted. That call stores Result before raising OperationCompleted.
 */
using System;

namespace JalneTia
{
    public class AsyncOperation
    {
        public AsyncOperation(Action<AsyncOperation> operation)
        {
            Operation = operation;
        }

        public Action<AsyncOperation> Operation { get; private set; }

        public event EventHandler OperationCompleted;

        public bool Result { get; set; }

        public void RaiseOperationCompleted()
        {
            // Without an argument, completion counts as success.
            RaiseOperationCompleted(true);
        }

        public void RaiseOperationCompleted(bool result)
        {
            Result = result;
            if (OperationCompleted != null)
            {
                OperationCompleted.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
