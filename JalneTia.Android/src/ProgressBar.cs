/*
 * Extends the Android progress bar so that setting Progress or Indeterminate to a new value raises
 * PropertyChanged. Each constructor calls Initialize, which creates the LegacyBindings collection
 * for this control. Unbind disposes that collection through the overridable OnUnbind.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Media;
using Android.Util;
using Microsoft.Extensions.DependencyInjection;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;

namespace JalneTia
{
    public class ProgressBar : Android.Widget.ProgressBar, INotifyPropertyChanged, IBindings, IUnbind
    {
        public LegacyBindingCollection LegacyBindings { get; private set; }

        public override int Progress
        {
            get
            {
                return base.Progress;
            }
            set
            {
                // Assigning the value already held returns here, so repeated assignments raise no
                // event.
                if (base.Progress == value)
                    return;

                base.Progress = value;
                RaisePropertyChanged(nameof(Progress));
            }
        }

        public override bool Indeterminate
        {
            get
            {
                return base.Indeterminate;
            }
            set
            {
                // Same rule as Progress: only a real change reaches the base setter and raises
                // PropertyChanged.
                if (base.Indeterminate == value)
                    return;

                base.Indeterminate = value;
                RaisePropertyChanged(nameof(Indeterminate));
            }
        }
              
        public event PropertyChangedEventHandler? PropertyChanged;

        public ProgressBar(Context context)
            : base(context)
        {
            Initialize();
        }

        public ProgressBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Taking an existing Java handle, this constructor still calls Initialize, so
        /// LegacyBindings is never null whichever constructor builds the control.
        /// </summary>
        protected ProgressBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public ProgressBar(Context context, IAttributeSet? attrs, int defStyle)
            : base(context, attrs, (int)defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            LegacyBindings = new LegacyBindingCollection(this);
           
        }
    
        public void Unbind()
        {
            OnUnbind();
        }

        /// <summary>
        /// Overrides that release more should still call this base version, or the bindings are not
        /// disposed.
        /// </summary>
        protected virtual void OnUnbind()
        {
            LegacyBindings.Dispose();
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            
        }
    }
}
