/*
 * Holds Binding objects that all write into one owner object, creating each binding with the owner
 * as its target. A binding is disposed when it leaves the collection, so clearing, removing or
 * disposing the collection releases its event subscriptions.
 */
using System;
using System.Collections.ObjectModel;

namespace JalneTia
{
    public class BindingCollection : Collection<Binding>, IDisposable
    {
        private object _owner;

        public BindingCollection(object owner)
        {
            _owner = owner;
        }
        
        /// <summary>
        /// The owner is always the target, so elementPropertyName is a path on the owner.
        /// </summary>
        /// <remarks>
        /// "converter" names the same thing as "typeConverter", and twoWay: true asks for TwoWay.
        /// </remarks>
        public Binding Add(string elementPropertyName, object source, string sourcePath, BindingMode mode = BindingMode.TwoWay, ITypeConverter typeConverter = null, object nullValue = null, bool setAsAutomationId = false, ITypeConverter converter = null, bool twoWay = false)
        {
			Binding binding;

            // When requested and the owner implements IAutomatedId, the source path becomes the
            // owner's AutomatedId. Other owners are left untouched.
            if (setAsAutomationId)
            {
                var owner = _owner as IAutomatedId;
                if (owner != null)
                    owner.AutomatedId = sourcePath;
            }
			 
            // If both converter arguments are given, typeConverter is used and converter is
            // ignored.
            binding = new Binding(source, sourcePath, _owner, elementPropertyName, twoWay ? BindingMode.TwoWay : mode, typeConverter ?? converter, nullValue);
            Add(binding);
            return binding;
        }
        
        public Binding AddWithUpdateCallback(string elementPropertyName, object source, string sourcePath, Action onUpdateAction, bool setElementId = false)
        {
            Binding binding;

            if (setElementId)
            {
                var owner = _owner as IAutomatedId;
                if (owner != null)
                    owner.AutomatedId = sourcePath;
            }
			
            // This Binding overload uses TwoWay mode with no converter and calls onUpdateAction
            // after each source write.
            binding = new Binding(source, sourcePath, _owner, elementPropertyName, onUpdateAction);
            Add(binding);
            return binding;
        }

        /// <summary>
        /// Each binding is disposed before the base list is emptied. Dispose reaches this method
        /// through Clear.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (Binding binding in this)
            {
                binding.Dispose();
            }
            
            base.ClearItems();
        }

        /// <summary>
        /// The binding is disposed before it is removed, so Remove and RemoveAt also detach its
        /// handlers.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            Binding binding = this[index];
            binding.Dispose();
            base.RemoveItem(index);
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
