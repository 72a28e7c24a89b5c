/*
 * Wraps one group of attachment choices, either a plain list of attachments or the files of a
 * linked file source, as an observable list of ItemSelection entries. Each entry starts ticked or
 * not according to a set of attachments that are already selected. Both filling constructors chain
 * to the parameterless one, so LegacyBindings always exists, and then add one entry per source
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class AttachmentSelections : ObservableObject
    {
        LinkedFileSource _linkedFileSource;
        FastObservableCollection<ItemSelection<AttachmentParams>> _itemSelections = new FastObservableCollection<ItemSelection<AttachmentParams>>();
        private string _caption;

        public AttachmentSelections()
        {
            LegacyBindings = new LegacyBindingCollection(this);
        }

        public LegacyBindingCollection LegacyBindings { get; private set; }

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                RaisePropertyChanged(nameof(Caption));
            }
        }

        public string LinkedFileSourceCaption
        {
            // Linked-file sections show the source's caption; when there is no source, or its
            // caption is null, the section's own Caption is used.
            get { return _linkedFileSource?.Caption ?? Caption; }
        }

        public FastObservableCollection<ItemSelection<AttachmentParams>> ItemSelections
        {
            get { return _itemSelections; }
        }

        public AttachmentSelections(IEnumerable<AttachmentParams> attachmentsParams, IEnumerable<AttachmentParams> selectedAttachments)
            : this()
        {
            // Notifications are suspended while the loop adds items, and a single collection
            // change is raised afterwards; the finally block resumes them even when enumerating
            // the source throws.
            _itemSelections.SuspendCollectionChangeNotification();

            try
            {
                foreach (var attachmentParams in attachmentsParams)
                {
                    // An item starts ticked only if selectedAttachments contains it; a duplicate
                    // in attachmentsParams yields two separate entries.
                    var isSelected = selectedAttachments.Contains(attachmentParams);
                    var itemSelection = new ItemSelection<AttachmentParams>(attachmentParams, isSelected);
                    _itemSelections.Add(itemSelection);
                }
            }
            finally
            {
                _itemSelections.ResumeCollectionChangeNotification();
                _itemSelections.RaiseCollectionChanged();
            }
        }

        public AttachmentSelections(LinkedFileSource linkedFileSource, IEnumerable<AttachmentParams> selectedAttachments)
            : this()
        {
            // Kept so LinkedFileSourceCaption can read the source's caption later.
            _linkedFileSource = linkedFileSource;

            _itemSelections.SuspendCollectionChangeNotification();

            try
            {
                foreach (var attachmentParams in linkedFileSource.Files)
                {
                    var isSelected = selectedAttachments.Contains(attachmentParams);
                    var itemSelection = new ItemSelection<AttachmentParams>(attachmentParams, isSelected);
                    _itemSelections.Add(itemSelection);
                }
            }
            finally
            {
                _itemSelections.ResumeCollectionChangeNotification();
                _itemSelections.RaiseCollectionChanged();
            }
        }
    }
}
