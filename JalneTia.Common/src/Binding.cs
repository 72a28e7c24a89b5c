/*
 * Keeps a property reached by a dotted path on a source object in step with one reached by a
 * dotted path on a target object. Values are copied through reflection, with an optional
 * ITypeConverter applied on the way. The constructor splits both paths, subscribes to
 * PropertyChanged on each INotifyPropertyChanged object along the source chain (and along the
 * target chain for TwoWay), then pushes the source value to the target at once. Each change
 * handler builds new PropertyPath objects from the roots, and it re-subscribes when an
 * intermediate object is replaced. Two flags stop a write in one direction from echoing back.
 * Validation errors for the bound property are forwarded to the target when the leaf's owner
 * implements INotifyDataErrorInfo and the target implements IDataErrorInfoState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;

namespace JalneTia
{
    public class Binding : IDisposable
    {
        /// <summary>
        /// These two fields are set together in AttachDataErrorInfoHandlers and cleared together in
        /// DetachDataErrorInfoHandlers. Both are non-null only while an ErrorsChanged subscription
        /// is live.
        /// </summary>
        private INotifyDataErrorInfo _notifyDataErrorInfo;
        private IDataErrorInfoState _dataErrorInfoState;
        /// <summary>
        /// Last segment of the source path, e.g. "City" for "Customer.Address.City". Error lookups
        /// and ErrorsChanged filtering use only this name.
        /// </summary>
        private string _boundPropertyName;
        private Action _onUpdateAction;
        /// <summary>
        /// The paths are split on '.' once, and the parts are reused each time a new PropertyPath
        /// is built.
        /// </summary>
        private string[] _sourcePathParts;
        private string[] _targetPathParts;

        public object Source { get; private set; }
        public string SourcePath { get; private set; }
        public object Target { get;private set; }
        public string TargetPath { get;private set; }
        public BindingMode Mode { get; private set; }
        public ITypeConverter TypeConverter { get;private set; }
        /// <summary>
        /// Substituted for a null read in either direction, before the converter runs.
        /// </summary>
        public object NullValue { get; private set; }

        /// <summary>
        /// Each record holds the object that was subscribed and the one property name that matters
        /// on it, in path order from the root. The handlers look up the sender here to decide
        /// whether an event is relevant.
        /// </summary>
        private List<PropertyChangedNotifier> _sourceNotifiers = new List<PropertyChangedNotifier>();
        private List<PropertyChangedNotifier> _targetNotifiers = new List<PropertyChangedNotifier>();

        /// <summary>
        /// Re-entrancy guards: while one direction is writing, the other direction's update and the
        /// matching change handler return early, so a write does not bounce back.
        /// </summary>
        private bool _updatingSource = false;
        private bool _updatingTarget = false;

        public Binding(object source, string sourcePath, object target, string targetPath, BindingMode mode, ITypeConverter typeConverter, object nullValue, Action onUpdateAction = null)
        {
            // Null objects and null or empty paths are rejected before anything is subscribed.
            if (source == null) { throw new ArgumentException("source"); }
            if (String.IsNullOrEmpty(sourcePath)) { throw new ArgumentException("sourcePath"); }
            if (target == null) { throw new ArgumentException("target"); }
            if (string.IsNullOrEmpty(targetPath)) { throw new ArgumentException("targetPath"); }

            Source = source;
            SourcePath = sourcePath;
            Target = target;
            TargetPath = targetPath;
            Mode = mode;
            TypeConverter = typeConverter;
            NullValue = nullValue;
            _onUpdateAction = onUpdateAction;

            // "Customer.Address.City" gives three parts. A path with no dot gives one part, which
            // is bound directly on the root.
            _sourcePathParts = sourcePath.Split('.');
            _targetPathParts = targetPath.Split('.');
		
            PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
            PropertyPath targetPropertyPath = CreateTargetPropertyPath();

            _boundPropertyName = sourcePropertyPath.PropertyNames.Last();

            // Error forwarding is wired before the first value is pushed, so the target gets the
            // current error state during construction.
            AttachDataErrorInfoHandlers();

            // Source changes are observed in the four listed modes. Any other mode value gets only
            // the initial push below.
            if (mode == BindingMode.Default || mode == BindingMode.OneWay || mode == BindingMode.OneWayToSource || mode == BindingMode.TwoWay)
            {
                AttachChangedHandlers(source, sourcePropertyPath, SourcePropertyChanged, _sourceNotifiers);
            }

            // Target edits flow back to the source automatically only in TwoWay.
            if (mode == BindingMode.TwoWay)
            {
                AttachChangedHandlers(target, targetPropertyPath, TargetPropertyChanged, _targetNotifiers);
            }

            // The initial source-to-target push runs for every accepted mode, OneWayToSource
            // included.
            UpdateTarget(sourcePropertyPath, targetPropertyPath);
        }

        
        
        public Binding(object source, string sourcePath, object target, string targetPath, BindingMode mode, ITypeConverter typeConverter) : this(source, sourcePath, target, targetPath, mode, typeConverter, null, null)
        {

        }

        public Binding(object source, string sourcePath, object target, string targetPath, BindingMode mode) : this(source, sourcePath, target, targetPath, mode, null, null, null)
        {
        }

        /// <summary>
        /// This overload and the callback overload both default to TwoWay, with no converter and no
        /// null substitute.
        /// </summary>
        public Binding(object source, string sourcePath, object target, string targetPath) : this(source, sourcePath, target, targetPath, BindingMode.TwoWay, null, null, null)
        {
        }

        public Binding(object source, string sourcePath, object target, string targetPath, Action onUpdateAction) : this(source, sourcePath, target, targetPath, BindingMode.TwoWay, null, null, onUpdateAction)
        {
        }
        
        private PropertyPath CreateSourcePropertyPath()
        {
            return new PropertyPath(Source, _sourcePathParts);
        }

        private PropertyPath CreateTargetPropertyPath()
        {
            return new PropertyPath(Target, _targetPathParts);
        }
        
        /// <summary>
        /// Subscribes the root for the first segment, then walks the chain, subscribing
        /// PropertyValues[i] for segment i+1. The walk stops at the first object that is not
        /// INotifyPropertyChanged, a null value included. Deeper changes then go unseen until an
        /// upstream change triggers a rebuild.
        /// </summary>
        private void AttachChangedHandlers(object obj, PropertyPath propertyPath, PropertyChangedEventHandler handler, List<PropertyChangedNotifier> notifiers)
        {
            if (TryToAttachChangedHandler(obj, propertyPath.PropertyNames[0], handler,notifiers))
            {
                for (int i = 0; i < propertyPath.PropertyNames.Count - 1; i ++)
                {
                    bool successful = TryToAttachChangedHandler(propertyPath.PropertyValues[i], propertyPath.PropertyNames[i+1], handler, notifiers);
                    if (!successful)
                    {
                        break;
                    }
                }
            }
        }

        private bool TryToAttachChangedHandler(object obj, string propertyName, PropertyChangedEventHandler handler, List<PropertyChangedNotifier> notifiers)
        {
            // The as cast yields null both for a null object and for an object without change
            // notification.
            INotifyPropertyChanged notifier = obj as INotifyPropertyChanged;
            if (notifier == null)
            {
                return false;
            }

            notifier.PropertyChanged += handler;
            // One handler delegate serves every object in the chain. The recorded name is how that
            // handler tells relevant events apart.
            notifiers.Add(new PropertyChangedNotifier(notifier, propertyName));
            return true;
        }

        private void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_updatingSource)
            {
                return;
            }

            // Single expects exactly one record for the sender. The recorded PropertyName decides
            // whether the event matters: an Address raising "Street" is ignored when the path
            // needs "City".
            var notifierDetails = _sourceNotifiers.Single(n => n.Notifier == sender);
            var propertyName = notifierDetails.PropertyName;

            if (e.PropertyName != propertyName)
            {
                return;
            }

            // The paths are rebuilt from the roots, so a replaced intermediate object is read from
            // its new place.
            PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
            PropertyPath targetPropertyPath = CreateTargetPropertyPath();

            UpdateTarget(sourcePropertyPath, targetPropertyPath);

            // If an intermediate object changed rather than the leaf, the chain beneath it now
            // holds different instances, so every handler, the error handler too, is rebuilt
            // against the new path.
            if (notifierDetails == _sourceNotifiers.Last())
            {
                return;
            }

            // Detaching clears the list before re-attaching, so objects from the old chain stop
            // calling this handler.
            DetachChangeHandlers(SourcePropertyChanged, _sourceNotifiers);
            AttachChangedHandlers(Source, sourcePropertyPath, SourcePropertyChanged, _sourceNotifiers);
            DetachDataErrorInfoHandlers();
            AttachDataErrorInfoHandlers();
        }

        private void TargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_updatingTarget)
            {
                return;
            }

            var notifierDetails = _targetNotifiers.Single(n => n.Notifier == sender);
            var propertyName = notifierDetails.PropertyName;

            if (e.PropertyName != propertyName)
            {
                return;
            }

            PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
            PropertyPath targetPropertyPath = CreateTargetPropertyPath();

            UpdateSource(sourcePropertyPath, targetPropertyPath);

            // Only property handlers are rebuilt on the target side; the error subscription
            // depends on the source chain alone.
            if (notifierDetails == _targetNotifiers.Last())
            {
                return;
            }

            DetachChangeHandlers(TargetPropertyChanged, _targetNotifiers);
            AttachChangedHandlers(Target, targetPropertyPath, TargetPropertyChanged, _targetNotifiers);
        }

        /// <summary>
        /// Unsubscribes every recorded object and empties the list, so a second call finds nothing
        /// to do.
        /// </summary>
        private void DetachChangeHandlers(PropertyChangedEventHandler handler, List<PropertyChangedNotifier> notifiers)
        {
            foreach (var notifier in notifiers)
            {
                notifier.Notifier.PropertyChanged -= handler;
            }

            notifiers.Clear();
        }

        /// <summary>
        /// Removes the property-change subscriptions on both sides but keeps the ErrorsChanged
        /// subscription; Dispose removes both.
        /// </summary>
        public void DetachChangeHandlers()
        {
            DetachChangeHandlers(SourcePropertyChanged, _sourceNotifiers);
            DetachChangeHandlers(TargetPropertyChanged, _targetNotifiers);
        }

        /// <summary>
        /// Pushes the target's current value to the source on demand, whatever the Mode.
        /// </summary>
        public void UpdateSource()
        {
            PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
            PropertyPath targetPropertyPath = CreateTargetPropertyPath();
            UpdateSource(sourcePropertyPath, targetPropertyPath);
        }

        private void UpdateSource(PropertyPath sourcePropertyPath, PropertyPath targetPropertyPath)
        {
            // Skipped while a target write is in progress, so a target setter that raises
            // PropertyChanged cannot send the value straight back.
            if (_updatingTarget)
            {
                return;
            }

            _updatingSource = true;
            try
            {
                object value = GetValue(targetPropertyPath);
                // A null leaf value becomes NullValue, which may itself be null, before
                // ConvertBack runs in SetValue.
                if (value == null)
                {
                    value = NullValue;
                }

                SetValue(Source, sourcePropertyPath, value);
                // The callback runs only after a successful source write. If SetValue throws, the
                // callback is skipped, and finally still resets the flag.
                if (_onUpdateAction != null)
                {
                    _onUpdateAction();
                }
            }
            finally
            {
                _updatingSource = false;
            }
        }

        public void UpdateTarget()
        {
            PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
            PropertyPath targetPropertyPath = CreateTargetPropertyPath();

            UpdateTarget(sourcePropertyPath, targetPropertyPath);
        }

        private void UpdateTarget(PropertyPath sourcePropertyPath, PropertyPath targetPropertyPath)
        {
            // Skipped while a source write is in progress, which keeps a
            // source-to-target-to-source loop from forming.
            if (_updatingSource)
            {
                return;
            }

            _updatingTarget = true;
            try
            {
                object value = GetValue(sourcePropertyPath);
                if (value == null)
                {
                    value = NullValue;
                }

                SetValue(Target, targetPropertyPath, value);
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private object GetValue(PropertyPath propertyPath)
        {
            // The leaf value is the last element of PropertyValues.
            object value = propertyPath.PropertyValues.Last();

            return value;
        }

        private void SetValue(object obj, PropertyPath propertyPath, object value)
        {
            bool writingTarget = obj == Target;
            // With a multi-segment path the setter is invoked on the leaf's parent, e.g. the
            // Address object for "Customer.Address.City". With one segment the root itself is
            // written.
            if (propertyPath.PropertyValues.Count > 1)
            {
                obj = propertyPath.PropertyValues[propertyPath.PropertyValues.Count - 2];
            }

            PropertyInfo propertyInfo = propertyPath.PropertyInfo.Last();
            try
            {
                object newValue = value;
                if (TypeConverter != null)
                {
                    // Convert applies when writing to the target and ConvertBack when writing to
                    // the source. This is decided by the root object passed in, before it was
                    // replaced by the leaf's parent.
                    if (writingTarget)
                    {
                        newValue = TypeConverter.Convert(newValue);
                    }
                    else
                    {
                        newValue = TypeConverter.ConvertBack(newValue);
                    }
                }

                propertyInfo.SetValue(obj, newValue, null);
            }
            catch (Exception e)
            {
                // Every failure is reported first, with the value's type and the view context, and
                // is then rethrown. PropertyInfo.SetValue wraps exceptions thrown by a setter in
                // TargetInvocationException, so the inner exception carries the setter's own
                // error.
                HandleDomainContextException(e, value);
                if (e.InnerException != null)
                {
                    // If the InnerException is not null, propagate it to the callers.
                    throw e.InnerException;
                }

                // Throw the original exception otherwise.
                throw;
            }
        }

        /// <summary>
        /// Only detaches handlers; Source and Target stay referenced.
        /// </summary>
        public void Dispose()
        {
            DetachChangeHandlers();

            DetachDataErrorInfoHandlers();
        }

        /// <summary>
        /// Errors come from the object that owns the leaf property: the root for a one-segment
        /// path, otherwise PropertyValues[Count - 2].
        /// </summary>
        private INotifyDataErrorInfo GetNotifyDataErrorInfo()
        {
            INotifyDataErrorInfo notifyDataErrorInfo = null;

            PropertyPath propertyPath = CreateSourcePropertyPath();
            if (propertyPath.PropertyInfo.Count == 1)
            {
                notifyDataErrorInfo = Source as INotifyDataErrorInfo;
            }
            else
            {
                notifyDataErrorInfo = propertyPath.PropertyValues[propertyPath.PropertyValues.Count - 2] as INotifyDataErrorInfo;
            }

            return notifyDataErrorInfo;
        }

        /// <summary>
        /// Both sides must opt in: the source owner through INotifyDataErrorInfo and the target
        /// through IDataErrorInfoState. If either is missing, nothing is subscribed and both fields
        /// end up null.
        /// </summary>
        private void AttachDataErrorInfoHandlers()
        {
            _notifyDataErrorInfo = GetNotifyDataErrorInfo();
            if (_notifyDataErrorInfo == null)
            {
                return;
            }

            _dataErrorInfoState = Target as IDataErrorInfoState;
            if (_dataErrorInfoState == null)
            {
                // The target does not have the required interface.
                _notifyDataErrorInfo = null;
                return;
            }

            _notifyDataErrorInfo.ErrorsChanged += HandleNotifyDataErrorInfoErrorsChanged;
            // Current errors are pushed at once, so the target shows errors that existed before
            // the subscription.
            SetDataErrorInfoStateHasError();
        }

        private void DetachDataErrorInfoHandlers()
        {
            if (_notifyDataErrorInfo == null)
            {
                return;
            }

            _notifyDataErrorInfo.ErrorsChanged -= HandleNotifyDataErrorInfoErrorsChanged;
            _notifyDataErrorInfo = null;
            _dataErrorInfoState = null;
        }

        private void HandleNotifyDataErrorInfoErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            // A null PropertyName means the errors changed for the whole object, so it also
            // triggers a refresh.
            if (e.PropertyName != null &&
                e.PropertyName != _boundPropertyName)
            {
                // This isn't the property we're interested in.
                return;
            }

            SetDataErrorInfoStateHasError();
        }

        private void SetDataErrorInfoStateHasError()
        {
            // The result of GetErrors is cast to IEnumerable<string>, so the source must report
            // its errors as strings.
            IEnumerable<string> errorMessages = (IEnumerable<string>)_notifyDataErrorInfo.GetErrors(_boundPropertyName);
            _dataErrorInfoState.SetDataErrors(errorMessages);
        }

        private void HandleDomainContextException(Exception exception, object value)
        {
            // We appended the current View information in exception since it is very usefull when tracing
            // some complex custom exception in the live environment.
            var exceptionMessage = GetDetailedExceptionMessage(exception, value);

            // ExceptionHelper receives the wrapped exception, which carries the detailed message.
            // The exception service receives the unwrapped original.
            Exception ex = new Exception(exceptionMessage, exception);
            ExceptionHelper.HandleException(ex);
            ServiceManager.Current.ExceptionService.SendExceptionInBackground(exception);
        }

        /// <summary>
        /// Builds a three-line message: the view stack description, the runtime type of the value
        /// being written (blank when the value is null), and the original message.
        /// </summary>
        private string GetDetailedExceptionMessage(Exception exception, object value)
        {
            var viewInfo  = AppContext.Current.ViewModelStack.GetViewsInStackInfo();
            var valueType = value?.GetType();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine($"Current views: {viewInfo}");
            sb.AppendLine($"Current valueType : {valueType}");
            sb.AppendLine($"Exception Message : {exception.Message}");
            return sb.ToString();
        }
    }
}
