/*
 * Holds navigation requests that arrive while the current Android activity is destroyed, and
 * replays them when MainActivity resumes. OnRequestNavigation takes the place of the default
 * RequestNavigation command. It forwards the request to the base RequestNavigation when the
 * activity is alive, queues it when the activity is destroyed, and does nothing when there is no
 * current activity. On resume, each connected handler replays only the requests for its own
 * virtual view, in arrival order, and puts the rest back in their original order.
 */
using Android.App;

using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;

using JalneTia.Framework.Controls.Handlers.Models;

namespace JalneTia.Framework.Controls.Handlers
{
    public class NavigationPageHandler : Microsoft.Maui.Handlers.NavigationViewHandler
    {
        /// <summary>
        /// The queue is static, so requests queued by one handler outlive that handler's
        /// disconnection and can be replayed by any handler whose VirtualView is the request's
        /// stack.
        /// </summary>
        static readonly Queue<NavigationRequestQueueWrapper> NavigationRequestQueue = new();

        public NavigationPageHandler() : base(Mapper, CommandMapper)
        {
            RegisterPropertyHandlers();
        }

        private void RegisterPropertyHandlers()
        {
            // Add puts OnRequestNavigation in place of the base RequestNavigation command in this
            // command mapper, so requests dispatched through it pass the activity check first.
            CommandMapper.Add(nameof(Microsoft.Maui.IStackNavigation.RequestNavigation), OnRequestNavigation);
        }

        private void EnqueueNavigationRequest(Microsoft.Maui.IStackNavigation stackNavigation, object navigationRequest)
        {
            var request = new NavigationRequestQueueWrapper
            {
                NavigationRequest = navigationRequest,
                StackNavigation = stackNavigation
            };

            NavigationRequestQueue.Enqueue(request);
        }

        private void ProcessPendingNavigationRequest(Microsoft.Maui.Handlers.INavigationViewHandler navigationViewHandler, Microsoft.Maui.IStackNavigation stackNavigation)
        {
            // Requests that do not match are parked here and re-enqueued afterwards. For a queue
            // A1, B1, A2 processed for A, this replays A1 then A2 and leaves B1 queued.
            Queue<NavigationRequestQueueWrapper> tempQueue = new Queue<NavigationRequestQueueWrapper>();

            while (NavigationRequestQueue.Count > 0)
            {
                NavigationRequestQueueWrapper queueRequest = NavigationRequestQueue.Dequeue();

                // The == operator on these interface-typed operands compares references, so a
                // request matches only the exact stack object that queued it.
                if (queueRequest.StackNavigation == stackNavigation)
                {
                    Microsoft.Maui.Handlers.NavigationViewHandler.RequestNavigation(navigationViewHandler, stackNavigation, queueRequest.NavigationRequest);
                    continue;
                }

                tempQueue.Enqueue(queueRequest);
            }


            while (tempQueue.Count > 0)
            {
                NavigationRequestQueueWrapper tempQueueRequest = tempQueue.Dequeue();
                NavigationRequestQueue.Enqueue(tempQueueRequest);
            }
        }

        protected override void ConnectHandler(object platformView)
        {
            base.ConnectHandler(platformView);
            // MainActivity.Instance is dereferenced here, so it must be set before the handler
            // connects. Only connected handlers receive resume events and replay requests.
            MainActivity.Instance.OnResumed += OnActivityResumed;
        }

        protected override void DisconnectHandler(object platformView)
        {
            base.DisconnectHandler(platformView);
            MainActivity.Instance.OnResumed -= OnActivityResumed;
        }

        private void OnActivityResumed(object sender, EventArgs e)
        {
            ProcessPendingNavigationRequest(this, VirtualView);
        }

        static void OnRequestNavigation(Microsoft.Maui.Handlers.INavigationViewHandler navigationViewHandler, Microsoft.Maui.IStackNavigation stackNavigation, object request)
        {
            if (Microsoft.Maui.ApplicationModel.Platform.CurrentActivity is Activity currentActivity)
            {
                if (currentActivity.IsDestroyed)
                {
                    // Handlers of other types have no queue to add to, so their requests are
                    // dropped when the activity is destroyed.
                    if (navigationViewHandler is NavigationPageHandler newPageHandler)
                    {
                        newPageHandler.EnqueueNavigationRequest(stackNavigation, request);
                    }
                    return;
                }

                Microsoft.Maui.Handlers.NavigationViewHandler.RequestNavigation(navigationViewHandler, stackNavigation, request);
            }
        }
    }
}
