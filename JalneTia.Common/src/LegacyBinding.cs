/*
 * Keeps a property at the end of a dotted path on a source object in step with one on a target
 * object, using reflection. Each update resolves both paths again through PropertyPath. It reads
 * the last value of one path and writes it to the owner of the last property on the other side,
 * applying the ITypeConverter and NullValue on the way. PropertyChanged handlers are hooked on
 * each object along the listened paths, so a change at any link pushes the value across. The
 * _updatingSource and _updatingTarget flags stop a write from echoing back. When the owner of the
 * bound source property implements INotifyDataErrorInfo and the target implements
 * IDataErrorInfoState, errors for that property are copied to the target until Dispose unhooks
 * everything.
 */
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia;

public class LegacyBinding : IDisposable
{
    /// <summary>
    /// True while UpdateSource writes the source. During that time UpdateTarget and
    /// SourcePropertyChanged do nothing, so the write is not sent back to the target.
    /// </summary>
    bool _updatingSource;
    /// <summary>
    /// True while UpdateTarget writes the target. During that time UpdateSource and
    /// TargetPropertyChanged do nothing.
    /// </summary>
    bool _updatingTarget;

    /// <summary>
    /// One entry per hooked link, in path order, so the last entry is the deepest link that was
    /// hooked. The target list is filled only in TwoWay and AggressiveTargetToSource modes.
    /// </summary>
    readonly List<PropertyChangedNotifier> _sourceNotifiers = new();
    readonly List<PropertyChangedNotifier> _targetNotifiers = new();

    /// <summary>
    /// AttachDataErrorInfoHandlers sets these two together, or leaves both null when the source
    /// owner or the target lacks the needed interface.
    /// </summary>
    INotifyDataErrorInfo _notifyDataErrorInfo;
    IDataErrorInfoState _dataErrorInfoState;

    /// <summary>
    /// The last name of the source path; for example, "Customer.Name" gives "Name". Errors are read
    /// and filtered by this name.
    /// </summary>
    string _boundPropertyName;

    /// <summary>
    /// Runs after each successful source write, while _onSourceChangedAction runs after each
    /// successful target write.
    /// </summary>
    Action _onUpdateAction;
    Action _onSourceChangedAction;

    /// <summary>
    /// The paths are split once here and resolved again from these parts on every update, so
    /// intermediate objects that have been replaced are picked up.
    /// </summary>
    string[] _sourcePathParts;
    string[] _targetPathParts;

    public object Source { get; private set; }
    public string SourcePath { get; private set; }
    public object Target { get; private set; }
    public string TargetPath { get; private set; }
    public LegacyBindingMode Mode { get; private set; }
    public ITypeConverter TypeConverter { get; private set; }
    public object NullValue { get; private set; }

    public LegacyBinding(object source, string sourcePath, object target, string targetPath,
        LegacyBindingMode mode, ITypeConverter typeConverter, object nullValue,
        Action onUpdateAction = null,
        Action onSourceChanged = null)
    {
        // Each check throws an ArgumentException whose message is the parameter name; ParamName is
        // not set.
        if (source is null)
        {
            throw new ArgumentException(nameof(source));
        }
        if (string.IsNullOrEmpty(sourcePath))
        {
            throw new ArgumentException(nameof(sourcePath));
        }
        if (target is null)
        {
            throw new ArgumentException(nameof(target));
        }
        if (string.IsNullOrEmpty(targetPath))
        {
            throw new ArgumentException(nameof(targetPath));
        }

        Source = source;
        SourcePath = sourcePath;
        Target = target;
        TargetPath = targetPath;
        Mode = mode;
        TypeConverter = typeConverter;
        NullValue = nullValue;
        _onUpdateAction = onUpdateAction;
        _onSourceChangedAction = onSourceChanged;
        // For example, "Customer.Address.City" becomes ["Customer", "Address", "City"].
        _sourcePathParts = sourcePath.Split(new char[] { '.' });
        _targetPathParts = targetPath.Split(new char[] { '.' });

        // Resolving reads every property along the path right away. It throws if a name is not a
        // property of the object it is read from.
        PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
        PropertyPath targetPropertyPath = CreateTargetPropertyPath();

        _boundPropertyName = sourcePropertyPath.PropertyNames.Last();

        AttachDataErrorInfoHandlers();

        // OneTime never listens to the source; every other mode does.
        if (mode != LegacyBindingMode.OneTime)
        {
            AttachChangedHandlers(source, sourcePropertyPath, SourcePropertyChanged, _sourceNotifiers);
        }

        if (mode == LegacyBindingMode.TwoWay || mode == LegacyBindingMode.AggressiveTargetToSource)
        {
            AttachChangedHandlers(target, targetPropertyPath, TargetPropertyChanged, _targetNotifiers);
        }

        // The first push from source to target happens in every mode, OneTime included.
        UpdateTarget(sourcePropertyPath, targetPropertyPath);
    }

    /// <summary>
    /// nullValue and onUpdateAction default to null here.
    /// </summary>
    public LegacyBinding(object source, string sourcePath, object target, string targetPath,
        LegacyBindingMode mode, ITypeConverter typeConverter)
        : this(source, sourcePath, target, targetPath, mode, typeConverter, null, null)
    {
    }

    public LegacyBinding(object source, string sourcePath, object target, string targetPath,
        LegacyBindingMode mode)
        : this(source, sourcePath, target, targetPath, mode, null, null)
    {
    }

    /// <summary>
    /// Uses TwoWay with no converter and a NullValue of null.
    /// </summary>
    public LegacyBinding(object source, string sourcePath, object target, string targetPath)
        : this(source, sourcePath, target, targetPath, LegacyBindingMode.TwoWay, null, null)
    {
    }
    public LegacyBinding(object source, string sourcePath, object target, string targetPath, Action onUpdateAction)
        : this(source, sourcePath, target, targetPath, LegacyBindingMode.TwoWay, null, null, onUpdateAction)
    {
    }

    PropertyPath CreateSourcePropertyPath()
    {
        return new PropertyPath(Source, _sourcePathParts);
    }

    PropertyPath CreateTargetPropertyPath()
    {
        return new PropertyPath(Target, _targetPathParts);
    }

    /// <summary>
    /// Hooks the root for the first name, then each value along the path for the next name. For
    /// "A.B.C" on root R, this hooks R for A, the value of A for B, and the value of B for C. It
    /// stops at the first object that is null or does not raise PropertyChanged.
    /// </summary>
    void AttachChangedHandlers(object obj, PropertyPath propertyPath, PropertyChangedEventHandler handler, List<PropertyChangedNotifier> notifiers)
    {
        if (TryToAttachChangedHandler(obj, propertyPath.PropertyNames[0], handler, notifiers))
        {
            for (int i = 0; i < propertyPath.PropertyNames.Count - 1; i++)
            {
                if (!TryToAttachChangedHandler(propertyPath.PropertyValues[i], propertyPath.PropertyNames[i + 1],
                    handler, notifiers))
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns false for a null or non-notifying object. It records which single property this hook
    /// watches.
    /// </summary>
    bool TryToAttachChangedHandler(object obj, string propertyName, PropertyChangedEventHandler handler, List<PropertyChangedNotifier> notifiers)
    {
        INotifyPropertyChanged notifier = obj as INotifyPropertyChanged;
        if (notifier is null)
        {
            return false;
        }

        notifier.PropertyChanged += handler;
        notifiers.Add(new PropertyChangedNotifier(notifier, propertyName));

        return true;
    }

    void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (_updatingSource)
        {
            return;
        }

        // Finds the link this sender watches. Single expects the sender to appear exactly once in
        // the list.
        PropertyChangedNotifier notifier = _sourceNotifiers.Single(n => n.Notifier == sender);
        string path = notifier.PropertyName;

        // Changes to other properties of the same object are ignored.
        if (e.PropertyName != path)
        {
            return;
        }

        PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
        PropertyPath targetPropertyPath = CreateTargetPropertyPath();

        UpdateTarget(sourcePropertyPath, targetPropertyPath);

        // When an earlier link in the path changes, the objects after it may be new ones, so all
        // handlers, the error handler too, are removed and hooked again on the freshly resolved
        // path. A change to the last link needs no rehooking.
        if (notifier == _sourceNotifiers.Last())
        {
            return;
        }

        // The private detach also clears the list, so the attach below rebuilds it from the new
        // path.
        DetachChangeHandlers(SourcePropertyChanged, _sourceNotifiers);

        AttachChangedHandlers(Source, sourcePropertyPath, SourcePropertyChanged, _sourceNotifiers);
        DetachDataErrorInfoHandlers();
        AttachDataErrorInfoHandlers();
    }

    /// <summary>
    /// Mirrors SourcePropertyChanged for the target side. Error handlers are not touched, because
    /// they follow the source path.
    /// </summary>
    void TargetPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (_updatingTarget)
        {
            return;
        }

        PropertyChangedNotifier notifier = _targetNotifiers.Single(n => n.Notifier == sender);
        string path = notifier.PropertyName;

        if (e.PropertyName != path)
        {
            return;
        }

        PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
        PropertyPath targetPropertyPath = CreateTargetPropertyPath();

        UpdateSource(sourcePropertyPath, targetPropertyPath);

        if (notifier == _targetNotifiers.Last())
        {
            return;
        }

        DetachChangeHandlers(TargetPropertyChanged, _targetNotifiers);

        AttachChangedHandlers(Target, targetPropertyPath, TargetPropertyChanged, _targetNotifiers);
    }

    void DetachChangeHandlers(PropertyChangedEventHandler handler, List<PropertyChangedNotifier> notifiers)
    {
        foreach (PropertyChangedNotifier notifier in notifiers)
        {
            notifier.Notifier.PropertyChanged -= handler;
        }
        notifiers.Clear();
    }

    /// <summary>
    /// Leaves the ErrorsChanged handler attached; Dispose removes that one as well.
    /// </summary>
    public void DetachChangeHandlers()
    {
        DetachChangeHandlers(SourcePropertyChanged, _sourceNotifiers);
        DetachChangeHandlers(TargetPropertyChanged, _targetNotifiers);
    }

    /// <summary>
    /// Pushes the target value to the source on demand, for example in modes that do not listen to
    /// the target.
    /// </summary>
    public void UpdateSource()
    {
        PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
        PropertyPath targetPropertyPath = CreateTargetPropertyPath();
        UpdateSource(sourcePropertyPath, targetPropertyPath);
    }

    void UpdateSource(PropertyPath sourcePropertyPath, PropertyPath targetPropertyPath)
    {
        if (_updatingTarget)
        {
            return;
        }

        _updatingSource = true;
        try
        {
            object valueToSet = GetValue(targetPropertyPath);

            // A null value becomes NullValue before conversion. This includes a null caused by a
            // null link earlier in the target path.
            if (valueToSet is null)
            {
                valueToSet = NullValue;
            }

            SetValue(Source, sourcePropertyPath, valueToSet);
            // This runs only after the write succeeded, because SetValue throws on failure.
            _onUpdateAction?.Invoke();
        }
        finally
        {
            _updatingSource = false;
        }
    }

    /// <summary>
    /// Reads the source again and writes the target on demand.
    /// </summary>
    public void UpdateTarget()
    {
        PropertyPath sourcePropertyPath = CreateSourcePropertyPath();
        PropertyPath targetPropertyPath = CreateTargetPropertyPath();
        UpdateTarget(sourcePropertyPath, targetPropertyPath);
    }

    void UpdateTarget(PropertyPath sourcePropertyPath, PropertyPath targetPropertyPath)
    {
        if (_updatingSource)
        {
            return;
        }

        _updatingTarget = true;
        try
        {
            object valueToSet = GetValue(sourcePropertyPath);

            if (valueToSet is null)
            {
                valueToSet = NullValue;
            }

            SetValue(Target, targetPropertyPath, valueToSet);
            _onSourceChangedAction?.Invoke();
        }
        finally
        {
            _updatingTarget = false;
        }
    }

    /// <summary>
    /// This is the value of the last link. PropertyPath records null here when any earlier link was
    /// null.
    /// </summary>
    object GetValue(PropertyPath propertyPath)
    {
        return propertyPath.PropertyValues.Last();
    }

    void SetValue(object obj, PropertyPath propertyPath, object value)
    {
        // The direction is chosen by reference: writing to Target uses Convert, and writing to any
        // other object uses ConvertBack.
        bool writingTarget = obj == Target;
        // With more than one link, the property is set on the owner of the last property. For
        // "Customer.Name", Name is set on the value read for Customer.
        if (propertyPath.PropertyValues.Count > 1)
        {
            obj = propertyPath.PropertyValues[propertyPath.PropertyValues.Count-2];
        }

        // This is null when an earlier link was null; the set below then fails and is wrapped like
        // any other setter error.
        PropertyInfo propInfo = propertyPath.PropertyInfo.Last();

        try
        {
            object convertedValue = value;

            if (TypeConverter is not null)
            {
                if (writingTarget)
                {
                    convertedValue = TypeConverter.Convert(convertedValue);
                }
                else
                {
                    convertedValue = TypeConverter.ConvertBack(convertedValue);
                }
            }

            propInfo.SetValue(obj, convertedValue, null);
        }
        catch (Exception ex)
        {
            // A setter that throws through reflection arrives wrapped, so the inner exception is
            // kept as the cause, while the message comes from the outer one.
            var innerException = ex.InnerException;
            if (innerException is null)
            {
                throw new LegacyBindingException(ex.Message, ex, GetSetValueExceptionMessage(obj, propertyPath, value));
            }

            throw new LegacyBindingException(ex.Message, innerException, GetSetValueExceptionMessage(obj, propertyPath, value));
        }
    }

    public void Dispose()
    {
        DetachChangeHandlers();
        DetachDataErrorInfoHandlers();
    }

    /// <summary>
    /// Returns the object that owns the bound source property, if it implements
    /// INotifyDataErrorInfo.
    /// </summary>
    INotifyDataErrorInfo GetNotifyDataErrorInfo()
    {
		INotifyDataErrorInfo notifyDataErrorInfo = null;

		PropertyPath sourcePropertyPath = CreateSourcePropertyPath();

		// With one link the root owns the property; otherwise the second-to-last value does, such
		// as the Customer object for "Customer.Name".
		if (sourcePropertyPath.PropertyInfo.Count == 1)
		{
			notifyDataErrorInfo = Source as INotifyDataErrorInfo;
		}
		else
		{
			notifyDataErrorInfo = sourcePropertyPath.PropertyValues[sourcePropertyPath.PropertyValues.Count - 2] as INotifyDataErrorInfo;
		}

		return notifyDataErrorInfo;
	}

	/// <summary>
	/// Both interfaces are needed. The target receives the current errors as soon as the handler is
	/// hooked.
	/// </summary>
	void AttachDataErrorInfoHandlers()
    {
        _notifyDataErrorInfo = GetNotifyDataErrorInfo();

        if (_notifyDataErrorInfo is null)
        {
            return;
        }

        _dataErrorInfoState = Target as IDataErrorInfoState;
        if (_dataErrorInfoState is null)
        {
            _notifyDataErrorInfo = null;
            return;
        }

        _notifyDataErrorInfo.ErrorsChanged += HandleNotifyDataErrorInfoErrorsChanged;

        SetDataErrorInfoStateHasError();
    }

    void DetachDataErrorInfoHandlers()
    {
        if (_notifyDataErrorInfo is null)
        {
            return;
        }

        _notifyDataErrorInfo.ErrorsChanged -= HandleNotifyDataErrorInfoErrorsChanged;
        _notifyDataErrorInfo = null;
        _dataErrorInfoState = null;
    }

    void HandleNotifyDataErrorInfoErrorsChanged(object sender, DataErrorsChangedEventArgs e)
    {
        // A null PropertyName means the errors of the whole object changed, and that also triggers
        // a refresh.
        if (e.PropertyName is not null && e.PropertyName != _boundPropertyName)
        {
            return;
        }

        SetDataErrorInfoStateHasError();
    }

    void SetDataErrorInfoStateHasError()
    {
        // The source must return strings as its errors for this cast to succeed.
        IEnumerable<string> errors = (IEnumerable<string>)_notifyDataErrorInfo.GetErrors(_boundPropertyName);

        _dataErrorInfoState.SetDataErrors(errors);
    }

    /// <summary>
    /// Builds the diagnostic text for LegacyBindingException about the object being written, which
    /// can be on either side. If building the text fails, for example because a ToString throws, a
    /// short fallback message is returned instead.
    /// </summary>
    string GetSetValueExceptionMessage(object target, PropertyPath targetPropertyPath, object valueToSet)
    {
        try
        {
            var result = new StringBuilder();
            result.AppendLine($"Target Object Type: {target.GetType()}");
            result.AppendLine("Target Property Path:");
            result.AppendLine($"- Properties: {string.Join(", ", targetPropertyPath.PropertyNames)}");
            result.AppendLine($"- Current Values: {string.Join(", ", targetPropertyPath.PropertyValues)}");
            result.AppendLine($"Value Type : {valueToSet?.GetType().ToString() ?? "null"}");
            result.AppendLine($"Value to Set : {valueToSet?.ToString() ?? "null"}");

            return result.ToString();
        }
        catch (Exception ex)
        {
            return $"Failed Parse: {ex.Message}";
        }
    }
}
