using System;
using JalneTia.Common.Application.TextAssistant.Enums;
using JalneTia.Common.Application.TextAssistant.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Full-page rich text editor. The caller sets Text and listens to EditingEnded, which Done
    /// raises before the page closes; the text assistant is offered when its entity type and task
    /// context are set.
    /// </summary>
    public class RichTextEntryViewModel : ViewModel
    {
        private string _text;
        private bool _isTextAssistantGenerated;

        public event EventHandler EditingEnded;

        public string Text
        {
            get => _text;
            set
            {
                if (SetProperty(ref _text, value))
                {
                    RaisePropertyChanged(nameof(HasText));
                    RaisePropertyChanged(nameof(IsTextAssistantButtonEnabled));
                }
            }
        }

        public bool IsEnabled { get; set; } = true;

        public bool IsEmail { get; set; }

        public bool HtmlDocumentEnabled { get; set; }

        public EntityType? TextAssistantEntityType { get; set; }

        public TaskContext? TextAssistantTaskContext { get; set; }

        public ITextAssistantDescriptionGenerator TextAssistantDescriptionGenerator { get; set; }

        public bool IsTextAssistantGenerated
        {
            get => _isTextAssistantGenerated;
            set => SetProperty(ref _isTextAssistantGenerated, value);
        }

        public bool HasText => !string.IsNullOrWhiteSpace(Text);

        public bool CanGenerateDescription => TextAssistantDescriptionGenerator?.CanGenerateDescription ?? false;

        /// <summary>
        /// The assistant needs something to work on: text to improve or a description to generate.
        /// </summary>
        public bool IsTextAssistantButtonEnabled => IsEnabled && (HasText || CanGenerateDescription);

        public void Done()
        {
            EditingEnded?.Invoke(this, EventArgs.Empty);
            PopViewFromWorkspace(TransitionAnimation.Slide);
        }
    }
}
