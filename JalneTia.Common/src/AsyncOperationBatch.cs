/*
 * Starts every AsyncOperation in the list and raises Completed after each one has reported
 * completion; with an empty list Completed is never raised.
 */
using System;
using System.Collections.Generic;

namespace JalneTia
{
    public class AsyncOperationBatch
    {
        public List<AsyncOperation> Operations { get { return _operations; } }

        public event EventHandler Completed;

        private object _syncRoot = new object();
        private List<AsyncOperation> _operations = new List<AsyncOperation>();

        public void Run()
        {
            // This copy tracks the operations still pending; each completion removes its sender
            // under _syncRoot.
            var busyOperations = new List<AsyncOperation>();
            busyOperations.AddRange(_operations);

            foreach (var op in _operations)
            {
                // Subscribed before Invoke, so a completion reported inside Invoke is still
                // counted. Because the copy already holds every operation, Completed waits for the
                // last one.
                op.OperationCompleted += (object s, EventArgs e) =>
                {
                    lock (_syncRoot)
                    {
                        busyOperations.Remove(s as AsyncOperation);
                        if (busyOperations.Count == 0 && Completed != null)
                        {
                            Completed.Invoke(this, EventArgs.Empty);
                        }
                    }
                };

                op.Operation.Invoke(op);
            }
        }  
    }
}
