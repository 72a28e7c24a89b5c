/*
 * Builds a labelled multiline editor, rich-text when the feature flag is on and plain otherwise,
 * and sizes it large.
 */
using Android.Content;

namespace JalneTia.Framework.Controls;

public class MultilineTextEditControlFactory
{
    public static IMultilineTextEditor GetControl(Context context, string labelText)
    {
        IMultilineTextEditor editor = FeatureToggleHelper.IsFeatureEnabled(Feature.MultilineRichTextEditor) ?
            new ListLabelledRichTextEditor(context, labelText) :
            new ListLabelledEditText(context, labelText);

        // Set through the interface so both editor kinds end up with the same settings.
        editor.IsMultiline = true;
        editor.EntrySize = MultilineEntrySize.Large;

        return editor;
    }
}
