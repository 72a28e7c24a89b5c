using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Mellatra.Core.Infrastructure;

namespace JalneTia;

/// <summary>
/// Represents an object that can be validated, but has no save-behavior.
/// </summary>
public class ValidationObject : ObservableObject, INotifyDataErrorInfo, IValidationResultInfo
{
    // this field will lazyly initialized when it is first accessed..otherwise the eventhandler would cause a nullpointer
    // when we don't access it directly and register to the ErrorsChanged event right away..
    private ObservableCollection<ValidationResult> _validationErrors;

    /// <summary>
    /// Gets the list of tracked validation errors.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public ICollection<ValidationResult> ValidationErrors
    {
        get
        {
            // Creating the collection and hooking the handler together ensures every change to it
            // raises ErrorsChanged.
            if (_validationErrors == null)
            {
                _validationErrors = new ObservableCollection<ValidationResult>();
                _validationErrors.CollectionChanged += HandleValidationErrorsCollectionChanged;
            }

            return _validationErrors;
        }
    }

    /// <inheritdoc/>
    [System.Xml.Serialization.XmlIgnore]
    public bool HasErrors => _validationErrors != null && _validationErrors.Count != 0;

    /// <summary>
    /// Occurs when errors occur.
    /// </summary>
    public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

    /// <summary>
    /// Gets the validation errors for a specified property or for the entire entity.
    /// </summary>
    /// <param name="propertyName">The name of the property to retrieve validation errors for;
    /// or null or System.String.Empty, to retrieve entity-level errors.</param>
    /// <returns>The validation errors for the property or entity.</returns>
    public IEnumerable<string> GetErrors(string propertyName)
    {
        // Null or empty name returns all errors, both property-level and entity-level.
        if (string.IsNullOrEmpty(propertyName))
        {
            return ValidationErrors.Select(ve => ve.ErrorMessage);
        }

        return ValidationErrors.Where(ve => ve.MemberNames.Contains(propertyName)).Select(ve => ve.ErrorMessage);
    }

    /// <summary>
    /// Handles the CollectionChanged event of the _validationErrors collection.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
    private void HandleValidationErrorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Without subscribers there is nothing to notify, so per-item work is skipped.
        if (ErrorsChanged is null)
        {
            return;
        }

        // Clear raises Reset with no OldItems, so the removed member names are unknown; a null
        // property name signals that all errors changed.
        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            // special case if we get a clear event
            OnErrorsChanged(new DataErrorsChangedEventArgs(null));
            return;
        }

        // we need to distinguish between additions or deletions...
        if (e.NewItems != null)
        {
            // A Replace carries both NewItems and OldItems, so both blocks can run and one
            // property may be notified twice.
            foreach (var error in e.NewItems)
            {
                // An error with no member names raises no notification.
                foreach (string propertyName in ((ValidationResult)error).MemberNames)
                {
                    OnErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
                }
            }
        }

        if (e.OldItems != null)
        {
            foreach (var error in e.OldItems)
            {
                foreach (string propertyName in ((ValidationResult)error).MemberNames)
                {
                    OnErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
                }
            }
        }
    }

    /// <summary>
    /// Raises the ErrorsChanged event.
    /// </summary>
    /// <param name="e">The <see cref="DataErrorsChangedEventArgs"/> instance containing the event data.</param>
    protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
    {
        ErrorsChanged?.Invoke(this, e);
    }
}
