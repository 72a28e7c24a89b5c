/*
 * Describes an Android text editor with a label, text and hint, layout and line settings, keyboard
 * input and IME options, error display switches and text-assistant settings, with binding support
 * through the extended binding interfaces.
 */
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using CommunityToolkit.Maui.Markup;

namespace JalneTia
{
    public interface IMultilineTextEditor : IBindings, IUnbind
    {
        // defintion
        BindingCollection Bindings { get; }
        TextView LabelTextView { get; set; }
        string Text { get; set; }
        string Hint { get; set; }
        /// <summary>
        /// Colours here are Android graphics colours, while HintImage takes a MAUI image source.
        /// </summary>
        Color HintColour { get; set; }
        Microsoft.Maui.Controls.ImageSource HintImage { get; set; }
        Color HintImageColour { get; set; }
        GravityFlags Gravity { get; set; }
        Color TitleColor { get; set; }
        Color BackgroundColor { get; set; }
        Orientation Orientation { get; set; }
        bool IsMultiline { get; set; }
        int MaxLines { get; set; }
        MultilineEntrySize EntrySize { get; set; }
        InputTypes InputType { get; set; }
        ImeAction ImeOptions { get; set; }
        bool IsEnabled { get; set; }
        bool ShowErrorBorder { get; set; }
        bool UseErrorView { get; set; }
        bool IsEmail { get; set; }
        /// <summary>
        /// The text-assistant entity type and task context are nullable, so an editor can leave
        /// them unset.
        /// </summary>
        EntityType? TextAssistantEntityType { get; set; }
        Common.Application.TextAssistant.Enums.TaskContext? TextAssistantTaskContext { get; set; }
        Common.Application.TextAssistant.Interfaces.ITextAssistantDescriptionGenerator TextAssistantDescriptionGenerator { get; set; }

        // methods
        void RequestFocus();
        void MoveCursorToBeginningPosition(int position);
        /// <summary>
        /// Returns the Android view that hosts the editor.
        /// </summary>
        View GetView();
    }
}
