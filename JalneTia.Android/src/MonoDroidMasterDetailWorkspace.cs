/*
 * Layout holding a master workspace, a detail workspace, a separator between them, and a label
 * shown when the detail stack is empty. On phones the master pane can be hidden through
 * IsMasterWorkspaceVisible, which toggles the master and the separator together. On other devices
 * the master always reports visible and the setter does nothing. Every constructor inflates the
 * same layout and looks up the child views, and the detail workspace's ViewsChanged event keeps
 * the empty label in step with its stack.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Util;

namespace JalneTia
{
    public class MonoDroidMasterDetailWorkspace : ContentHolder
    {
        private TextView _textViewNoDetail;

        public MonoDroidWorkspace MasterWorkspace { get; private set; }

        public MonoDroidWorkspace DetailWorkspace { get; private set; }

        private Android.Views.View _viewSeparator;

        /// <summary>
        /// Reads and writes the label directly, so it can only be used after Initialize has found
        /// the label.
        /// </summary>
        public string NoDetailCaption
        {
            get => _textViewNoDetail.Text;
            set => _textViewNoDetail.Text = value;
        }

        /// <summary>
        /// Fixed at construction from the device type, and true only on phones.
        /// </summary>
        private bool _shouldHideMasterWorksapce = ServiceManager.DeviceService.DeviceType == DeviceType.Phone;
        private bool _isMasterWorkspaceVisible = true;

        public bool IsMasterWorkspaceVisible
        {
            get
            {
                if (!_shouldHideMasterWorksapce)
                {
                    return true;
                }
                else
                {
                    return _isMasterWorkspaceVisible;
                }
            }
            set
            {
                if (!_shouldHideMasterWorksapce)
                {
                    return;
                }

                // An unchanged value returns early, so visibility isn't reapplied.
                if (_isMasterWorkspaceVisible == value)
                {
                    return;
                }

                _isMasterWorkspaceVisible = value;
                UpdateMasterWorkspaceVisibility();
            }
        }

        public MonoDroidMasterDetailWorkspace(Context context)
            : base(context)
        {
            Initialize();
        }

        public MonoDroidMasterDetailWorkspace(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected MonoDroidMasterDetailWorkspace(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetContentView(Resource.Layout.MasterDetailWorkspace);
            
            InitializeMasterWorkspace();
            InitializeDetailWorkspace();

            InitializeSeparator();

            InitializeNoDetailTextView();
    
        }

        private void InitializeMasterWorkspace()
        {
            MasterWorkspace = FindViewById<MonoDroidWorkspace>(Resource.Id.MasterWorkspace);
        }

        private void InitializeDetailWorkspace()
        {
            DetailWorkspace = FindViewById<MonoDroidWorkspace>(Resource.Id.DetailWorkspace);
            // Every push, pop or refused pop on the detail workspace raises ViewsChanged and
            // reruns the label check.
            DetailWorkspace. ViewsChanged += (a, b) =>
            {
                
                UpdateEmptyDetailWorkspaceLabel();
            };
        }
        

        private void InitializeNoDetailTextView()
        {
            _textViewNoDetail =  FindViewById<TextView>(Resource.Id.TextViewNoDetail);
        }

        private void InitializeSeparator()
        {
            _viewSeparator = FindViewById<Android.Views.View>(Resource.Id.ViewSeparator);
            // On a phone the master flag starts as true, so the separator is made visible here; on
            // other devices its layout state is left as it is.
            UpdateSeparatorVisibility();
        }

        private void UpdateEmptyDetailWorkspaceLabel()
        {
            var hasEmptyDetailWorkspace = DetailWorkspace.CurrentView == null;
            // For example, after the last detail view is popped CurrentView is null and the label
            // becomes visible; Gone also removes the label from layout.
            _textViewNoDetail.Visibility = hasEmptyDetailWorkspace ? ViewStates.Visible : ViewStates.Gone;
        }

        private void UpdateMasterWorkspaceVisibility()
        {
            if (_isMasterWorkspaceVisible)
            {
                MasterWorkspace.Visibility = ViewStates.Visible;
            }
            else
            {
                MasterWorkspace.Visibility = ViewStates.Gone;
            }

            UpdateSeparatorVisibility();
        }

        private void UpdateSeparatorVisibility()
        {
            // Off phones the master pane can't be hidden, so the separator keeps its layout state.
            if (!_shouldHideMasterWorksapce)
            {
                return;
            }

            if (_isMasterWorkspaceVisible)
            {
                _viewSeparator.Visibility = ViewStates.Visible;
            }
            else
            {
                _viewSeparator.Visibility = ViewStates.Gone;
            }
        }
    }
}
