/*
 * Makes an iOS list cell re-measure itself when chosen properties of the item shown in it change.
 * When attached to a View, it watches that view's BindingContextChanged. Each time the context is
 * an Entity, it subscribes to that entity's PropertyChanged and unsubscribes from the previous
 * one. A change to a name in ResizablePropertyNames then calls ForceUpdateSize on the parent Cell
 * through ActionExtensions.Run. Detaching removes both subscriptions.
 */
using System;
using System.Threading;
using Microsoft.Maui.Controls;
using System.ComponentModel;
using System.Linq;
using Microsoft.Maui.Devices;
using Mellatra.Core.Extensions;
using Mellatra.Core.Infrastructure;

namespace JalneTia;

public class ResizeListItemBehavior : Behavior<View>
{
    #region Fields

    private View _listItemView;
    private CancellationTokenSource _throttleCancellationTokenSource = new CancellationTokenSource();
    private ObservableObject _currentBindingContext;
    /// <summary>
    /// This field is null until set; the property getter turns null into an empty array, so the
    /// Contains check matches nothing.
    /// </summary>
    private string[] _resizablePropertyNames;

    #endregion Fields

    #region Properties

    public string[] ResizablePropertyNames
    {
        get => _resizablePropertyNames ?? Array.Empty<string>();
        set => _resizablePropertyNames = value;
    }

    #endregion Properties

    #region Behavior overrides

    protected override void OnAttachedTo(BindableObject bindableObject)
    {
        base.OnAttachedTo(bindableObject);

        // Attaching to a bindable that is not a View leaves _listItemView null, and
        // OnDetachingFrom then returns early.
        if (!(bindableObject is View listItemView))
        {
            return;
        }

        _listItemView = listItemView;
        _listItemView.BindingContextChanged += BindableObjectOnBindingContextChanged;
    }

    protected override void OnDetachingFrom(BindableObject bindableObject)
    {
        base.OnDetachingFrom(bindableObject);

        if (_listItemView == null)
        {
            return;
        }

        DetachBindingContextPropertyChanged(ref _currentBindingContext);
        _listItemView.BindingContextChanged -= BindableObjectOnBindingContextChanged;
        _listItemView = null;
    }

    #endregion Behavior overrides

    #region Event handlers

    private void BindableObjectOnBindingContextChanged(object sender, EventArgs e)
    {
        // Unsubscribes from the old context first, so a new context that is not an Entity leaves
        // no handler on the previous item.
        DetachBindingContextPropertyChanged(ref _currentBindingContext);

        if (!(sender is BindableObject bindableObject) || !(bindableObject.BindingContext is Entity entity))
        {
            return;
        }

        AttachBindingContextPropertyChanged(ref _currentBindingContext, entity);
    }

    #endregion Event handlers

    #region Methods

    private void AttachBindingContextPropertyChanged(ref ObservableObject observableObject,
    ObservableObject newObservableObject)
    {
        _currentBindingContext = newObservableObject;

        if (_currentBindingContext != null)
        {
            _currentBindingContext.PropertyChanged += OnBindingContextPropertyChanged;
        }
    }

    private void DetachBindingContextPropertyChanged(ref ObservableObject observableObject)
    {
        if (observableObject != null)
        {
            observableObject.PropertyChanged -= OnBindingContextPropertyChanged;
        }
    }

    private void OnBindingContextPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (!ResizablePropertyNames.Contains(e.PropertyName))
        {
            return;
        }

        // Resizing happens only on iOS and only when the view's direct parent is a Cell; other
        // platforms or parents ignore the change.
        if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform != DevicePlatform.iOS || !(_listItemView?.Parent is Cell cell))
        {
            return;
        }

        // The CancellationTokenSource field is passed by reference, so ActionExtensions.Run works
        // with the same field on every call for this item.
        ActionExtensions.Run(() => cell.ForceUpdateSize(), ref _throttleCancellationTokenSource);
    }

    #endregion Methods
}
