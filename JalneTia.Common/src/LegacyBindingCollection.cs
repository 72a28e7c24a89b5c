/*
 * Holds the bindings of one owner object and ties their lifetime to the collection. Bindings
 * created through its Add methods use the owner as target and elementPropertyName as the target
 * path. Removing, clearing or disposing detaches the affected bindings' handlers.
 */
using System;
using System.Collections.ObjectModel;

namespace JalneTia;

public class LegacyBindingCollection : Collection<LegacyBinding>, IDisposable
{
    object _owner;

    public LegacyBindingCollection(object owner)
    {
        _owner = owner;
    }

    /// <summary>
    /// Callers name the converter "typeConverter" or "converter" and the mode "mode" or
    /// "bindingMode"; either name does the same.
    /// </summary>
    public LegacyBinding Add(string elementPropertyName, object source, string sourcePath, LegacyBindingMode mode = LegacyBindingMode.TwoWay,
        ITypeConverter typeConverter = null, object nullValue = null, ITypeConverter converter = null, LegacyBindingMode? bindingMode = null)
    {
        // When both names are given, bindingMode wins over mode and typeConverter wins over
        // converter.
        var binding = new LegacyBinding(source, sourcePath, _owner, elementPropertyName, bindingMode ?? mode, typeConverter ?? converter, nullValue, null);

        Add(binding);

        return binding;
    }

    public LegacyBinding Add(string elementPropertyName, object source, string sourcePath, ITypeConverter converter)
    {
        return Add(elementPropertyName, source, sourcePath, LegacyBindingMode.TwoWay, converter);
    }

    /// <summary>
    /// Uses TwoWay mode with no converter; onUpdateAction runs after each write to the source.
    /// </summary>
    public LegacyBinding AddWithUpdateCallback(string elementPropertyName, object source, string sourcePath, Action onUpdateAction)
    {
        var binding = new LegacyBinding(source, sourcePath, _owner, elementPropertyName, onUpdateAction);

        Add(binding);

        return binding;
    }

    /// <summary>
    /// Each binding is disposed before the list empties, so no handler stays on the source or
    /// target.
    /// </summary>
    protected override void ClearItems()
    {
        foreach (var item in this)
        {
            item.Dispose();
        }

        base.ClearItems();
    }

    /// <summary>
    /// Disposes the binding being removed before taking it out of the list.
    /// </summary>
    protected override void RemoveItem(int index)
    {
        this[index].Dispose();
        base.RemoveItem(index);
    }

    public void Dispose()
    {
        Clear();
    }
}
